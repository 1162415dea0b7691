/*
 * Loads a pipe-separated Localization text resource into a key-to-text map for the device
 * language, falling back to English. getInstance rebuilds the map when the system language
 * changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager
{
	private static LocalizationManager instance;

	private string systemLanguage;
	private string languageLoaded;
	private Dictionary<string, string> texts = new Dictionary<string, string>();

	public static LocalizationManager getInstance()
	{
		if (instance == null || instance.systemLanguage != Application.systemLanguage.ToString())
			instance = new LocalizationManager();
		return instance;
	}

	private LocalizationManager()
	{
		this.systemLanguage = Application.systemLanguage.ToString();
		string[] lines = Resources.Load<TextAsset>("Localization").text.Split('\n');
		string[] header = lines[0].Trim().Split('|');
		int column = Array.IndexOf(header, this.systemLanguage);
		// Column 0 holds the keys, so a match there is treated like -1; with header
		// key|English|Spanish on a Spanish device, column is 2.
		if (column < 1)
			column = Array.IndexOf(header, "English");
		this.languageLoaded = header[column];
		for (int i = 1; i < lines.Length; i++)
		{
			// Trim strips a trailing carriage return; rows too short for the column are skipped,
			// and a repeated key keeps its last row.
			string[] cells = lines[i].Trim().Split('|');
			if (cells.Length > column)
				this.texts[cells[0]] = cells[column];
		}
	}

	public string getLanguageLoaded()
	{
		return this.languageLoaded;
	}

	public string GetText(string _key)
	{
		string text;
		return this.texts.TryGetValue(_key, out text) ? text : _key;
	}
}
