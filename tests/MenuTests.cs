/*
 * Drives the main menu through typed harness commands and checks scene objects, printed output and
 * save data. Each test builds its own Run, which starts the program in a new temporary folder and
 * deletes that folder on dispose. Restart starts the program again on the same folder, so a test
 * can check what persists. Environment variables set by a test are cleared in finally, because
 * tests run one at a time and the next test would otherwise inherit them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// 5.2 s is the first point where the menu can be used: at 5.1 s the download popup is still
	/// up, and it closes 0.1 s later.
	/// </summary>
	const string Menu = "wait 5.2";

	[Fact]
	public void SplashFadesThenOpensTheMenuAndLoadsTheSave()
	{
		// Expected timeline from start: the logo is opaque at 1.9 s, the studio logo is mid-fade
		// at 2.4 s, there is no menu at 4.9 s, and the menu scene has loaded by 5.1 s.
		using (Run run = new Run("wait 1.9"))
		{
			Assert.Equal(1f, run.Get<Renderer>("Logo").material.color.a);
			run.Do("wait 0.5");
			Assert.InRange(run.Get<Renderer>("Studio").material.color.a, 0.1f, 0.99f);
			Assert.DoesNotContain("MainMenu", run.Do("wait 2.5"));
			Assert.Contains("scene loaded: MainMenu", run.Do("wait 0.2"));
			// The value is written straight into the save object and saved through Blackboard, and
			// it must survive a restart on the same folder.
			run.Save.batteryCells = 123;
			run.Do("call Blackboard Blackboard.SaveGame");
			run.Restart("wait 1");
			Assert.Equal(123, run.Save.batteryCells);
		}
	}

	[Fact]
	public void MainMenuGrantsOnceShowsDownloadThenMenu()
	{
		// On a first run the menu brings a 500-coin grant and an interstitial, while menu music
		// stays silent even though both toggles start on.
		using (Run run = new Run("wait 5.1"))
		{
			Assert.True(run.Active("DownloadingPopUp"));
			Assert.False(run.Active("MenuObjects"));
			Assert.Equal("025", run.Text("DownloadingText"));
			run.Do("wait 0.1");
			Assert.False(run.Active("DownloadingPopUp"));
			Assert.Equal("500", run.Text("Coins"));
			Assert.True(run.Get<Toggle>("SoundToggle").isOn && run.Get<Toggle>("MusicToggle").isOn);
			Assert.Contains("interstitial shown: Interstitials", run.Output);
			Assert.DoesNotContain("sound: MenuMusic", run.Output);
			Assert.False(run.Get<AudioSource>("Music").isPlaying);
			// The totals stay at 500 rather than 1000, so the grant is not given again on the
			// second start.
			run.Restart(Menu);
			Assert.Equal(500, run.Save.totalBatteriesPicked);
			Assert.Equal("500", run.Text("Coins"));
		}
	}

	[Fact]
	public void BadBundleUrlStillRestoresTheMenu()
	{
		// A bundle address that cannot be read makes the download fail, yet the menu must still
		// come back with the popup closed.
		Environment.SetEnvironmentVariable("BUNDLE_URL", "file:///no/such/folder/");
		try
		{
			using (Run run = new Run(Menu))
			{
				Assert.Contains("Asset bundle download failed", run.Output);
				Assert.False(run.Active("DownloadingPopUp"));
				Assert.True(run.Active("MenuObjects"));
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("BUNDLE_URL", null);
		}
	}

	[Fact]
	public void SoundAndMusicTogglesSaveAndSilence()
	{
		using (Run run = new Run(Menu, "click SoundToggle", "click MusicToggle"))
		{
			Assert.True(run.Get<AudioSource>("Music").mute);
			// No sound line appears during the 3 s cutscene, so its alarm and explosion sounds
			// also follow the sound toggle.
			Assert.DoesNotContain("sound:", run.Do("click PlayButton", "wait 3"));
			run.Restart(Menu);
			Assert.Equal(0f, run.Save.soundVolume);
			Assert.False(run.Get<Toggle>("SoundToggle").isOn || run.Get<Toggle>("MusicToggle").isOn);
		}
	}

	[Fact]
	public void PlayRunsTheCutsceneThenLoadsALevel()
	{
		// The robot is turned first, so the cutscene can be seen resetting its rotation.
		using (Run run = new Run(Menu, "drag Robot 100"))
		{
			Assert.NotEqual(Quaternion.identity, run.Find("Robot").transform.rotation);
			string o = run.Do("click PlayButton");
			Assert.Contains("sound: alarmSound", o);
			Assert.Equal(Color.red, run.Get<Light>("CeilingLight").color);
			Assert.Equal(Color.red, run.Get<LensFlare>("Flare0").color);
			Assert.Equal(1, run.Save.timesPlayed);
			Assert.Equal(1, run.Save.casualCounter);
			Transform arm = run.Find("ArmLeft").transform;
			Assert.Equal(new Vector3(-3f, 2f, 0f), arm.position);
			o = run.Do("wait 3");
			Assert.Contains("sound: explosionArmsSound", o);
			Assert.False(run.Get<Rigidbody>("ArmLeft").isKinematic);
			// For unit quaternions, an absolute dot product near 1 means the same rotation,
			// whether it is stored as q or -q, so this checks identity within float error.
			Assert.True(Mathf.Abs(Quaternion.Dot(Quaternion.identity, run.Find("Robot").transform.rotation)) > 0.9999f);
			Assert.DoesNotContain("scene loaded", o);
			// the arms fall from the explosion and fly apart
			Vector3 exploded = arm.position;
			o = run.Do("wait 0.5");
			// Half a second after the explosion, the arm has dropped more than one unit and moved
			// sideways, but it stays at z = 0.
			Assert.True(arm.position.y < exploded.y - 1f && arm.position.x != exploded.x && arm.position.z == 0f);
			// The level may load during the previous 0.5 s or the next 0.9 s, so both outputs are
			// searched together.
			Assert.Contains("scene loaded: Level", o + run.Do("wait 0.9"));
			Assert.Contains("\"timesPlayed\":1", run.Do("save"));
		}
	}

	[Fact]
	public void PlayCutsceneRules()
	{
		// With the system language set to Japanese and hardcore enabled, Play takes the other
		// cutscene path: an energy sound instead of the alarm, the hardcore counter raised instead
		// of the casual one, and the level loading after a touch on the robot.
		Environment.SetEnvironmentVariable("SYSTEM_LANGUAGE", "Japanese");
		try
		{
			using (Run run = new Run(Menu))
			{
				run.Save.hardcoreCounter = 0;
				run.Get<Blackboard>("Blackboard").hardcodeDifficultyEnabled = true;
				string o = run.Do("click PlayButton");
				Assert.Contains("sound: enrgyIN", o);
				Assert.DoesNotContain("alarmSound", o);
				Assert.Equal(1, run.Save.hardcoreCounter);
				Assert.Equal(0, run.Save.casualCounter);
				Assert.Contains("scene loaded: Level", run.Do("wait 1", "touch Robot"));
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("SYSTEM_LANGUAGE", null);
		}
	}

	[Fact]
	public void PopUpsOpenOneAtATimeAndBackKeyClosesMapped()
	{
		// Settings stays closed while Store is open; Escape then closes Store, but the same key
		// leaves Settings open.
		using (Run run = new Run(Menu, "click StoreButton"))
		{
			Assert.True(run.Active("StorePopUp/Content"));
			Assert.True(run.Get<MainMenuCanvas>("MainMenuCanvas").popUpActive);
			run.Do("click SettingsButton", "wait 0.6");
			Assert.False(run.Active("SettingsPopUp/Content"));
			run.Do("key Escape", "wait 0.6");
			Assert.False(run.Active("StorePopUp/Content"));
			run.Do("click SettingsButton", "wait 0.6", "key Escape", "wait 0.6");
			Assert.True(run.Active("SettingsPopUp/Content"));
		}
	}

	[Fact]
	public void PopUpOpenWaitsForItsRunningAnimation()
	{
		// Store is opened, closed after 0.2 s and opened again while its animation still runs. The
		// state stays past 0.4 at first, and 1.1 s later it is back near its start with the popup
		// active.
		using (Run run = new Run(Menu, "click StoreButton", "wait 0.2", "call MainMenuCanvas MainMenuCanvas.PopUpHandle false", "click StoreButton"))
		{
			Animator anim = run.Get<Animator>("StorePopUp");
			Assert.True(anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.4f);
			run.Do("wait 1.1");
			Assert.True(anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.2f);
			Assert.True(run.Get<MainMenuCanvas>("MainMenuCanvas").popUpActive);
		}
	}

	[Fact]
	public void DragOverTheRobotTurnsItOnly()
	{
		// A drag that starts on the arm leaves the robot still, while a drag of -100 on the robot
		// turns its yaw above 1 degree.
		using (Run run = new Run(Menu, "drag ArmLeft 100"))
		{
			Assert.Equal(Quaternion.identity, run.Find("Robot").transform.rotation);
			run.Do("drag Robot -100");
			Assert.True(run.Find("Robot").transform.eulerAngles.y > 1f);
		}
	}

	[Fact]
	public void ExitShowsAnInterstitialThenSavesAndQuits()
	{
		using (Run run = new Run(Menu, "click MusicToggle"))
		{
			Assert.Contains("\"firstTimeInterstitial\":false", run.Do("save"));
			// The first Escape only shows an interstitial; the second one requests quit and saves
			// the flags checked below.
			Assert.Contains("interstitial shown", run.Do("key Escape"));
			Assert.False(Application.quitRequested);
			run.Do("key Escape");
			Assert.True(Application.quitRequested);
			string saved = run.Do("save");
			Assert.Contains("\"firstTimeCoinsAssigned\":false", saved);
			Assert.Contains("\"firstTimeInterstitial\":true", saved);
		}
	}

	[Fact]
	public void CreditsBuildScrollLoopAndBack()
	{
		using (Run run = new Run(Menu, "click CreditsButton"))
		{
			Assert.True(run.Get<InputManager>("HudCamera").ignoreInput);
			Assert.Equal(60, run.Get<TextMesh>("CREDITS").fontSize);
			Assert.Equal(25f, run.Find("CREDITS").transform.localScale.x);
			Assert.Equal("<color=#ff8000ff>Game design</color>", run.Get<TextMesh>("Game design").text);
			Assert.Equal(30f, run.Find("Programming").transform.localScale.x);
			Assert.Equal(-320f, run.Find("Thanks for playing").transform.localPosition.y, 3);
			Transform scroll = run.Find("ScrollElements").transform;
			float start = scroll.position.y;
			Assert.InRange(start, -5.5f, 1f);
			run.Do("wait 2.5");
			float mid = scroll.position.y;
			// In 2.5 s the scroll rises 210 to 230 units, about 84 to 92 per second; by 5.1 s it
			// is below the midpoint again, so it has looped.
			Assert.InRange(mid - start, 210f, 230f);
			run.Do("wait 2.6");
			Assert.True(scroll.position.y < mid);
			run.Do("touch backButton");
			Assert.Null(UnityEngine.Object.FindObjectOfType<CreditsGenerator>());
			Assert.False(run.Get<InputManager>("HudCamera").ignoreInput);
			// fresh credits on each press; while they show, only their own button takes touches
			run.Do("click CreditsButton", "touch FacebookShareReward/buttonOpenDialog", "facebook share ok", "wait 1");
			// A share touch while the credits show gives nothing, so cells stay at 500; after
			// back, the share adds 50, reaching 550.
			Assert.Equal(500, run.Save.batteryCells);
			Assert.True(run.Find("ScrollElements").transform.position.y > start + 10f);
			run.Do("touch backButton", "touch FacebookShareReward/buttonOpenDialog", "facebook share ok");
			Assert.Null(UnityEngine.Object.FindObjectOfType<CreditsGenerator>());
			Assert.Equal(550, run.Save.batteryCells);
		}
	}

	[Fact]
	public void RechargeKitShowsForLowLevelsAndCloses()
	{
		// The jetpack kit shows its own icon and text; with the auto shield already at level 2,
		// the popup stays hidden.
		using (Run run = new Run(Menu, "call RechargeKitPopUp RechargeItemPopUp.Initialize SystemsJetpack"))
		{
			Assert.True(run.Active("RechargeKitPopUp/jetpack"));
			Assert.False(run.Active("RechargeKitPopUp/autoShield"));
			Assert.Contains("Recharge kit for Jetpack.", run.Get<TextMesh>("itemDescription").text);
			run.Do("touch RechargeKitPopUp/closeButton");
			Assert.False(run.Active("RechargeKitPopUp"));
			run.Save.robotUpgrades[RunbotSaveGame.ROBOT_UPGRADES.DefenseAutoShield] = 2;
			run.Do("call RechargeKitPopUp RechargeItemPopUp.Initialize DefenseAutoShield");
			Assert.False(run.Active("RechargeKitPopUp"));
		}
	}
}
