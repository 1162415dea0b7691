/*
 * Plays a level loaded from the menu and checks the in-game HUD, pause, record, revive and leaving
 * flows. Most tests use Level, which waits out the menu, presses Play and waits for the level to
 * load; they then wait 1.5 s more to clear the 1 s intro. The show command prints an object's
 * subtree with its properties, and the assertions match text in that dump. Hud prefixes calls to
 * GameHudCanvas methods on the HUD camera.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RunTests
{
	// A level loaded from the menu, still in its 1 s intro.
	static Run Level(params string[] _commands)
	{
		// 6 s clears the 5.2 s menu start, and 5 s covers the cutscene, which loads the level
		// about 4.4 s after Play.
		Run run = new Run("wait 6", "click PlayButton", "wait 5");
		run.Do(_commands);
		return run;
	}

	const string Hud = "call HudCamera GameHudCanvas.";

	[Fact]
	public void HudAppearsAndFollowsThePlayer()
	{
		using (Run run = Level())
		{
			Assert.Contains("UpperBar", run.Do("show UpperBar"));
			// The 500 starting coins plus 120 power items give the 620 shown, and 30 damage leaves
			// the life bar at 70 of 100.
			run.Do("wait 1.5", "call GameMode GameMode.AddPowerItems 120", "call Player LifeModule.Damage 30", Hud + "DoDamageEffect", Hud + "TogglePasiveLeft true", Hud + "SetOverdriveTime 3.25", Hud + "SetScoreMultiplier 2 0.5", "wait 0.1");
			string hud = run.Do("show HudCamera");
			Assert.DoesNotContain("UpperBar", hud);
			Assert.Matches("ArmorCharges.*\n *Charge0 color=00ff00\n *Charge1 color=808080\n *Charge2 color=000000", hud);
			Assert.Matches("ShootCharges.*\n *Charge0 color=00ff00\n *Charge1 color=808080\n *Charge2 color=808080\n *Charge3 color=000000", hud);
			Assert.Contains("Shield [SpriteButton]", hud);
			Assert.Contains("LifeBar size=20x70 color=4cb200", hud);
			Assert.Contains("coinsText text=\"620\"", hud);
			Assert.Contains("PasiveLeftArrow", hud);
			// 3.25 s of overdrive is printed as 3.2s, in red.
			Assert.Contains("OverdriveSeconds text=\"3.2s\" color=ff0000", hud);
			Assert.Contains("multiplierText text=\"X2\"", hud);
			// Right after the damage effect, the flash is red with partial alpha and the first
			// frame is tinted; a second later both are back to normal.
			Assert.Matches("DamageFlash material=ff0000/0\\.[1-9]", hud);
			Assert.Matches("HudFrame0 .*color=ff[0-9a-e][0-9a-f]", hud);
			Assert.Contains("DamageFlash (hidden)", run.Do("wait 1", "show DamageFlash"));
			Assert.Contains("HudFrame0 material=ffffff shader=Standard color=ffffff", run.Do("show HudFrame0"));
			Assert.Contains("DamageFlash material=ff0000 shader=Standard [animation playing]", run.Do(Hud + "EnableFlashWarning true", "show DamageFlash"));
			Assert.Contains("DamageFlash (hidden)", run.Do(Hud + "EnableFlashWarning false", "show DamageFlash"));
			Assert.Contains("Charge1 color=00ff00", run.Do("call ArmorCharges HudFillableElements.UpdateCharges 1", "show ArmorCharges"));
		}
	}

	[Fact]
	public void ChargeUpdatesStayWithinZeroAndTheMaximumAndIntroModeTogglesTheBars()
	{
		using (Run run = Level("wait 1.5"))
		{
			string before = run.Do("show ShootCharges");
			// +3 then -2 must restore the starting display. Without clamping, this would end one
			// charge higher, so the +3 must stop at a maximum two above the start. The -1 that
			// follows leaves the first two charges grey.
			Assert.Equal(before, run.Do("call ShootCharges HudFillableElements.UpdateCharges 3", "call ShootCharges HudFillableElements.UpdateCharges -2", "show ShootCharges"));
			Assert.Matches("Charge0 color=808080\n *Charge1 color=808080", run.Do("call ShootCharges HudFillableElements.UpdateCharges -1", "show ShootCharges"));
			// Intro mode swaps the gameplay HUD for the upper and lower bars after a 0.6 s
			// transition, and turning it off swaps them back.
			string intro = run.Do(Hud + "ToggleIntroMode true", "wait 0.6", "show HudCamera");
			Assert.Contains("UpperBar", intro);
			Assert.Contains("LowerBar", intro);
			Assert.DoesNotContain("HudGamePlay", intro);
			string back = run.Do(Hud + "ToggleIntroMode false", "wait 0.6", "show HudCamera");
			Assert.DoesNotContain("UpperBar", back);
			Assert.Contains("HudGamePlay", back);
		}
	}

	[Fact]
	public void ShieldProtectsAndCoolsDown()
	{
		// The shield, raised before the 30 damage, keeps life at 100. After the second touch, a
		// timer near 3.8 s replaces the icon. After 4 s the icon returns and damage gets through
		// again.
		using (Run run = Level("wait 1.5", "touch Shield", "call Player LifeModule.Damage 30", "wait 1"))
		{
			string shield = run.Do("touch Shield", "show HudBase");
			Assert.Contains("LifeBar size=20x100", shield);
			Assert.Matches("timeText text=\"3\\.[89]\"", shield);
			Assert.DoesNotContain("shieldIcon", shield);
			shield = run.Do("wait 4", "show Shield");
			Assert.Contains("shieldIcon", shield);
			Assert.DoesNotContain("timeText", shield);
			Assert.Contains("LifeBar size=20x70", run.Do("call Player LifeModule.Damage 30", "wait 0.1", "show LifeBar"));
		}
	}

	[Fact]
	public void PauseStopsTimeAndResumeCountsDown()
	{
		// Key P pauses the game: the panel shows PAUSED, the 120 coins picked up this run, and
		// meters equal to the best. Distance stays frozen while paused and through the resume
		// countdown, and time runs again about 3 s after resuming.
		using (Run run = Level("wait 1.5", "call GameMode GameMode.AddPowerItems 120", "key P"))
		{
			string panel = run.Do("show PausePanel");
			Assert.Contains("timerText text=\"PAUSED\"", panel);
			Assert.Contains("moneyInfo text=\"120\"", panel);
			string meters = Regex.Match(panel, "metersInfo text=\"(\\d+)\"").Groups[1].Value;
			Assert.Contains("bestMeters text=\"" + meters + "\"", panel);
			string distance = run.Do("call GameMode GameMode.GetDistance");
			Assert.Equal(distance, run.Do("wait 1", "call GameMode GameMode.GetDistance"));
			Assert.Contains("timerText text=\"2.", run.Do("key P", "wait 1", "show HudMoneyPause"));
			Assert.DoesNotContain("PausePanel", run.Do("show HudCamera"));
			Assert.Equal(distance, run.Do("call GameMode GameMode.GetDistance"));
			run.Do("wait 2.1");
			Assert.Equal(1f, Time.timeScale);
			Assert.DoesNotContain("timerText", run.Do("show HudMoneyPause"));
			// The pause button toggles like key P and also sends Pause and Resume analytics
			// events.
			Assert.Contains("analytics: design Game:Pause", run.Do("touch PauseButton"));
			Assert.Contains("timerText text=\"PAUSED\"", run.Do("show PausePanel"));
			distance = run.Do("call GameMode GameMode.GetDistance");
			Assert.Contains("analytics: design Game:Resume", run.Do("touch PauseButton"));
			Assert.Contains("timerText text=\"1.", run.Do("wait 1", "show HudMoneyPause"));
			Assert.Equal(distance, run.Do("call GameMode GameMode.GetDistance"));
			run.Do("wait 2.1");
			Assert.Equal(1f, Time.timeScale);
			Assert.NotEqual(distance, run.Do("call GameMode GameMode.GetDistance"));
			Assert.Contains("timerText text=\"PAUSED\"", run.Do("key P", "show PausePanel"));
		}
	}

	[Fact]
	public void MetersCountDownToTheRecordThenShowTheNewOne()
	{
		using (Run run = new Run("wait 6"))
		{
			// A record of 20, set before Play, makes the counter start at 20 and fall. Once the
			// record is passed, the title reads NEW RECORD! in yellow and turns white a second
			// later, and the record sound plays once.
			run.Save.bestRecord = 20f;
			run.Do("click PlayButton", "wait 5");
			Assert.Contains("metersValue text=\"20\"", run.Do("show MetersToRecord"));
			Assert.Matches("metersTitle text=\"\".*\n *metersValue text=\"1[0-9]\"", run.Do("wait 1", "show MetersToRecord"));
			string shown = run.Do("wait 1.5", "show MetersToRecord");
			Assert.Contains("metersTitle text=\"NEW RECORD!\" color=ffeb04", shown);
			Assert.Matches("metersValue text=\"2[0-9]\" color=ffeb04", shown);
			Assert.Contains("metersTitle text=\"NEW RECORD!\" color=ffffff", run.Do("wait 1", "show MetersToRecord"));
			Assert.Single(Regex.Matches(run.Output, "sound: newRecordSound"));
		}
	}

	[Fact]
	public void VideoRevivesThePlayer()
	{
		// Space empties the life bar and opens the pre-game-over popup with a video button.
		using (Run run = Level("wait 1.5", "key Space"))
		{
			Assert.Contains("WatchVideoButton", run.Do("wait 0.5", "show PreGameOver"));
			Assert.Contains("LifeBar size=20x0", run.Do("show LifeBar"));
			// A watched video logs the try, counts one revive mission, refills life and lets
			// distance grow again.
			string revive = run.Do("click WatchVideoButton", "wait 1");
			Assert.Contains("analytics: design Game:Try:Video", revive);
			Assert.Contains("mission REVIVE: 1", revive);
			Assert.DoesNotContain("WatchVideoButton", run.Do("show PreGameOver"));
			Assert.Contains("LifeBar size=20x100", run.Do("show LifeBar"));
			string distance = run.Do("call GameMode GameMode.GetDistance");
			Assert.NotEqual(distance, run.Do("wait 0.5", "call GameMode GameMode.GetDistance"));
		}
	}

	[Fact]
	public void FailedVideosReopenThePopupThenRevivesCostCoinsOrOpenTheStore()
	{
		// An aborted video turns the button into a 1000-coin offer; with only the 500 starting
		// coins, it opens the store and logs no try.
		using (Run run = Level("wait 1.5", "key Space", "video aborted", "click WatchVideoButton", "wait 1.5"))
		{
			Assert.Contains("WatchVideo text=\"1000 COINS\"", run.Do("show PreGameOver"));
			Assert.Contains("StoreIn", run.Do("click WatchVideoButton", "wait 0.5", "show Store"));
			Assert.DoesNotContain("Game:Try", run.Output);
		}
		// With 600 more coins, 1100 in all, an unavailable video keeps the button, and the revive
		// costs 1000, leaving 100 coins and full life with no revive mission.
		using (Run run = Level("wait 1.5", "call GameMode GameMode.AddPowerItems 600", "key Space", "video unavailable", "click WatchVideoButton", "wait 1.5"))
		{
			Assert.Contains("WatchVideoButton", run.Do("show PreGameOver"));
			Assert.Contains("analytics: design Game:Try:Spend", run.Do("click WatchVideoButton", "wait 0.5"));
			Assert.Equal(100, run.Save.batteryCells);
			Assert.Equal(1f, run.Get<LifeModule>("Player").GetPercentage());
			Assert.DoesNotContain("mission REVIVE", run.Output);
		}
		// a popup without a revive reward
		using (Run run = Level("wait 1.5", "call GameMode GameMode.AddPowerItems 1000", "key Space", "video unavailable"))
		{
			// 1500 coins minus 1000 leaves 500, and hiding the reward object must not cause an
			// error.
			run.Find("ReviveReward").SetActive(false);
			Assert.DoesNotContain("error:", run.Do("click WatchVideoButton", "wait 1.5", "click WatchVideoButton", "wait 0.5"));
			Assert.Equal(500, run.Save.batteryCells);
			Assert.Equal(1f, run.Get<LifeModule>("Player").GetPercentage());
		}
	}

	[Fact]
	public void LeaveRetriesOrGoesHome()
	{
		using (Run run = Level("wait 1.5", "key Space", "click GiveUpButton", "wait 4"))
		{
			// After giving up, the RunButton reloads the same numbered level, whose name is read
			// from the log.
			string level = Regex.Match(run.Output, "scene loaded: (Level\\d)").Groups[1].Value;
			Assert.Contains("scene loaded: " + level, run.Do("click RunButton"));
			// Going home from a paused level must also restore the time scale to 1.
			run.Do("wait 1.5", "key P", Hud + "GoToMainMenuScene");
			Assert.Contains("scene loaded: MainMenu", run.Output);
			Assert.Equal(1f, Time.timeScale);
		}
	}

	[Fact]
	public void PoseEditorOnlyWhenLoggedInWithASurpassedPlayer()
	{
		// The pose editor needs both a Facebook login and a surpassed player ID. With either one
		// missing, the main menu loads instead; with both, loading the PoseEditor scene is
		// attempted and fails here.
		using (Run run = Level("facebook login ok", Hud + "GoToScenePoseEditor"))
			Assert.Contains("scene loaded: MainMenu", run.Output);
		using (Run run = Level())
		{
			run.Save.lastPlayerSurpassedID = "friend";
			Assert.Contains("scene loaded: MainMenu", run.Do(Hud + "GoToScenePoseEditor"));
		}
		using (Run run = new Run("wait 6", "facebook login ok", "click PlayButton", "wait 5"))
		{
			run.Save.lastPlayerSurpassedID = "friend";
			Assert.Contains("Scene 'PoseEditor' couldn't be loaded", run.Do(Hud + "GoToScenePoseEditor"));
		}
	}
}
