/*
 * Manages robot skins and armors. It downloads an asset bundle with version-based caching and
 * rebuilds the element list from a skins text asset inside it. It then tints the player's
 * renderers with the chosen skin's hex colour. Download progress, success and failure are reported
 * through events, and ReloadAssetBundle repeats the last request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class SkinsManager : MonoBehaviour
{
	public enum ElementType { SKIN, ARMOR }

	[Serializable]
	public class ElementDefinition
	{
		public string name;
		public ElementType type;
		public int price;
		public string color;
	}

	public delegate void OnBundleProgress(float _progress);
	public delegate void OnBundleDownloaded(AssetBundle _bundle);
	public delegate void OnBundleError();

	public event OnBundleProgress BundleDownloadedStatusChange;
	public event OnBundleDownloaded BundleDownloadedEvent;
	public event OnBundleError BundleDownloadError;

	public static SkinsManager Instance;

	public List<ElementDefinition> elements = new List<ElementDefinition>();

	private ElementDefinition currentSkin;
	private AssetBundle bundle;
	private string lastUrl;
	private int lastVersion;

	public ElementDefinition CurrentSkin
	{
		// Until Initialize stores a skin, each read runs ChooseSkin again without caching the
		// result.
		get { return this.currentSkin ?? this.ChooseSkin(); }
	}

	void Awake()
	{
		if (Instance == null)
			Instance = this;
	}

	public void DownloadAssetBundle(string _url, int _version)
	{
		this.lastUrl = _url;
		this.lastVersion = _version;
		this.StartCoroutine(this.Download(_url, _version));
	}

	private IEnumerator Download(string _url, int _version)
	{
		// LoadFromCacheOrDownload reuses a cached bundle with the same version number instead of
		// fetching it again.
		WWW www = WWW.LoadFromCacheOrDownload(_url, _version);
		while (!www.isDone)
		{
			if (this.BundleDownloadedStatusChange != null)
				this.BundleDownloadedStatusChange(www.progress);
			yield return null;
		}
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("Asset bundle download failed: " + www.error);
			if (this.BundleDownloadError != null)
				this.BundleDownloadError();
			yield break;
		}
		this.bundle = www.assetBundle;
		if (this.BundleDownloadedEvent != null)
			this.BundleDownloadedEvent(this.bundle);
	}

	public AssetBundle GetAssetBundle()
	{
		return this.bundle;
	}

	public void ReloadAssetBundle()
	{
		if (this.lastUrl != null)
			this.DownloadAssetBundle(this.lastUrl, this.lastVersion);
	}

	public void ReloadCompleteMaterialCategoryElement()
	{
		TextAsset skins = this.bundle.LoadAsset<TextAsset>("skins");
		// The list is cleared only after the asset is found, so a bundle without it leaves the
		// current elements in place.
		if (skins == null)
			return;
		this.elements.Clear();
		foreach (string line in skins.text.Split('\n'))
		{
			string[] cells = line.Trim().Split(';');
			// Lines read name;type;price;color. Blank or short lines are skipped, and the type
			// must match an ElementType name exactly.
			if (cells.Length < 4)
				continue;
			ElementDefinition element = new ElementDefinition();
			element.name = cells[0];
			element.type = (ElementType)Enum.Parse(typeof(ElementType), cells[1]);
			element.price = int.Parse(cells[2]);
			element.color = cells[3];
			this.elements.Add(element);
		}
	}

	public void Initialize(Transform _player, bool _includeInactive)
	{
		this.currentSkin = this.ChooseSkin();
		Color color = HexToColor(this.currentSkin.color);
		// Reading renderer.material gives each renderer its own material instance before it is
		// tinted.
		foreach (Renderer renderer in _player.GetComponentsInChildren<Renderer>(_includeInactive))
			renderer.material.color = color;
	}

	private ElementDefinition ChooseSkin()
	{
		// The equipped skin from the save comes first, then the first SKIN in the list, then a
		// white default.
		if (Blackboard.Instance.saveData.equipedSkin != null)
			return Blackboard.Instance.saveData.equipedSkin;
		ElementDefinition skin = this.elements.Find(e => e.type == ElementType.SKIN);
		if (skin == null)
		{
			skin = new ElementDefinition();
			skin.name = "Default";
			skin.color = "ffffff";
		}
		return skin;
	}

	private static Color HexToColor(string _hex)
	{
		int rgb = int.Parse(_hex, NumberStyles.HexNumber);
		// The byte casts keep the low eight bits: ff8000 parses to 0xFF8000, giving 255, then 128
		// from 0xFF80, then 0.
		return new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, 255);
	}
}
