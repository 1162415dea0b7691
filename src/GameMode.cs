/*
 * Runs one play session. After an intro delay it moves from Normal to Running, the only state in
 * which RunbotPlayer moves. When the player dies it banks the run's power items, distance and time
 * into the save and opens the game-over screen. It also counts power items and secret boxes for
 * the HUD, raising onAddSecretBox for each box. Exit and retry reset the time scale, optionally
 * save and load a scene through SceneLoader.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMode : MonoBehaviour
{
	public enum GAME_STATE { Normal, Running, GAME_OVER }

	public enum COIN_TYPE { Relative, Total }

	public delegate void AddSecretBoxHandler(int _count);

	public event AddSecretBoxHandler onAddSecretBox;

	public static GameMode Instance { get; protected set; }

	public RunbotPlayer runbotPlayer;
	public GAME_STATE gameState = GAME_STATE.Normal;
	public float introTime = 1f;
	public int maxBoxInGame = 3;
	public int TotalEarnedPoweritems;
	public DateTime timeStart;

	private int relativePowerItems;
	private int boxPicked;
	private float savedDistance;
	private float savedSeconds;

	public bool IsPaused
	{
		get { return Time.timeScale == 0f; }
	}

	private void Awake()
	{
		GameMode.Instance = this;
		if (this.runbotPlayer == null)
			this.runbotPlayer = GameObject.FindGameObjectWithTag("Player").GetComponent<RunbotPlayer>();
	}

	private void Start()
	{
		this.timeStart = DateTime.Now;
		this.runbotPlayer.GetComponent<LifeModule>().OnKilled += this.PlayerKilled;
		GameHudCanvas.Instance.Initialize();
		GameHudCanvas.Instance.ToggleIntroMode(true);
		// Invoke runs on scaled time, so a zero time scale also holds the intro.
		this.Invoke("StartRunning", this.introTime);
	}

	private void StartRunning()
	{
		// The guard stops a state set during the intro, such as GAME_OVER, from being overwritten.
		if (this.gameState != GAME_STATE.Normal)
			return;
		this.gameState = GAME_STATE.Running;
		GameHudCanvas.Instance.ToggleIntroMode(false);
	}

	private void PlayerKilled(GameObject _whoHasDied)
	{
		RunbotSaveGame saveData = Blackboard.Instance.saveData;
		saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, this.relativePowerItems);
		// This reset and the saved baselines make a death after Revive add only the new part:
		// dying at distance 120, reviving and dying at 200 adds 120 and then 80 to
		// totalDistanceRun.
		this.relativePowerItems = 0;
		float distance = this.GetDistance();
		saveData.totalDistanceRun += distance - this.savedDistance;
		this.savedDistance = distance;
		saveData.bestRecord = Mathf.Max(saveData.bestRecord, distance);
		saveData.totalPlayedSeconds += Time.timeSinceLevelLoad - this.savedSeconds;
		this.savedSeconds = Time.timeSinceLevelLoad;
		Blackboard.Instance.SaveGame();
		GameHudCanvas.Instance.OpenGameOverOffline();
	}

	public float GetDistance()
	{
		return this.runbotPlayer.distance;
	}

	public int GetPowerItems(COIN_TYPE _type)
	{
		return _type == COIN_TYPE.Relative ? this.relativePowerItems : this.TotalEarnedPoweritems;
	}

	public void AddPowerItems(int _quantity)
	{
		this.relativePowerItems += _quantity;
		this.TotalEarnedPoweritems += _quantity;
	}

	public void AddSecretBox()
	{
		this.boxPicked++;
		if (this.onAddSecretBox != null)
			this.onAddSecretBox(this.boxPicked);
	}

	public int GetBoxPicked()
	{
		return this.boxPicked;
	}

	public void GameOver()
	{
		this.gameState = GAME_STATE.GAME_OVER;
		GameHudCanvas.Instance.ToggleHud(false);
		GameHudCanvas.Instance.gameOver.SetActive(true);
	}

	public void Revive()
	{
		this.runbotPlayer.Revive();
		this.gameState = GAME_STATE.Running;
		GameHudCanvas.Instance.Revive();
	}

	public void ExitGame(string _scene, bool _save)
	{
		// Time scale is global and persists across scene loads, so a paused game would otherwise
		// load the next scene frozen.
		Time.timeScale = 1f;
		if (_save)
			Blackboard.Instance.SaveGame();
		SceneLoader.LoadScene(_scene);
	}

	public void Retry(bool _save)
	{
		this.ExitGame(SceneManager.GetActiveScene().name, _save);
	}
}
