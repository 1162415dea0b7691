/*
 * Holds the game-wide state that outlives scene loads: save data, feature flags, level names and
 * asset bundle settings, with JSON save and load under the persistent data folder. Awake keeps the
 * first instance as Instance and marks it to survive scene changes, so other code reaches the data
 * through that field. The music and sound setters write a volume of 1 or 0 and save at once, and
 * the music setter also refreshes a MusicManager found in the scene.
 */
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

public class Blackboard : MonoBehaviour
{
	public static Blackboard Instance;

	public RunbotSaveGame saveData = new RunbotSaveGame();
	public ExperienceModule experienceModule;

	public bool showTutorial;
	public bool adsEnabled;
	public bool enableBanner;
	public bool demoVersion;
	public bool hardcodeDifficultyEnabled;
	public int bundleVersionNumber;
	public string assetBundleUrl;
	public string assetBundleName;
	public string[] levelNames;

	/// <summary>
	/// IncludeFields is needed because the save classes hold their data in public fields rather
	/// than properties; enums are written as their names.
	/// </summary>
	private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

	private string SavePath
	{
		get { return Path.Combine(Application.persistentDataPath, "savegame.json"); }
	}

	void Awake()
	{
		// A copy created by a later scene removes its whole GameObject, not just this component,
		// and stops before touching Instance.
		if (Instance != null && Instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(this.gameObject);
		this.experienceModule = this.GetComponent<ExperienceModule>();
	}

	public void LoadGame()
	{
		// With no file, the defaults already in saveData stay in use.
		if (File.Exists(this.SavePath))
			this.saveData = JsonSerializer.Deserialize<RunbotSaveGame>(File.ReadAllText(this.SavePath), jsonOptions);
	}

	public void SaveGame()
	{
		File.WriteAllText(this.SavePath, JsonSerializer.Serialize(this.saveData, jsonOptions));
	}

	public string GetAssetBundleCompleteUrl()
	{
		// Plain concatenation, so assetBundleUrl has to carry its own trailing separator.
		return this.assetBundleUrl + this.assetBundleName;
	}

	public string GetRandomLevelName()
	{
		return this.levelNames[Random.Range(0, this.levelNames.Length)];
	}

	public void SetMusicState(bool _active)
	{
		this.saveData.musicVolume = _active ? 1f : 0f;
		this.SaveGame();
		MusicManager music = FindObjectOfType<MusicManager>();
		if (music != null)
			music.UpdateMusicState();
	}

	public void SetSoundState(bool _active)
	{
		this.saveData.soundVolume = _active ? 1f : 0f;
		this.SaveGame();
	}
}
