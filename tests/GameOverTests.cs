/*
 * Plays runs through to the game-over screen and checks what it shows and pays: the counted-up
 * level-up panel, the gift cards, buying a level, the coin-doubling video, the armor informer and
 * the box rewards, with the experience formulas also called directly. Over builds each run: it
 * waits in the menu, writes distance, bank and experience into Save, presses Play, runs the extra
 * command (adding 120 power items by default), then presses Space and gives up. Results collects
 * the values that call commands echo on lines starting with "=> ". Every run is opened in a using
 * block so it is disposed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameOverTests
{
	// A run to the game over with the saved distance, bank and experience set in the menu.
	static Run Over(float _dist, int _bank, float _exp = 0f, string _extra = "call GameMode GameMode.AddPowerItems 120")
	{
		// The saved values go in after the menu wait and before Play; the caller owns the returned
		// run and must dispose it.
		Run run = new Run("wait 6");
		run.Save.totalDistanceRun = _dist;
		run.Save.batteryCells = _bank;
		run.Save.playerExperience = _exp;
		run.Do("click PlayButton", "wait 5", _extra, "key Space", "click GiveUpButton");
		return run;
	}

	[Fact]
	public void GameOverCountsUpTheLevelUpPanel()
	{
		using (Run run = Over(75f, 0))
		{
			// Before the count-up only the level-up panel shows: no cards and no home button.
			Assert.True(run.Active("LevelUpPanel"));
			Assert.False(run.Active("CardsPopUp/Content"));
			Assert.False(run.Active("HomeButton"));
			run.Do("wait 5");
			Assert.Equal("01", run.Text("experience"));
			// The distance text is the saved total less the 75 set before the run, and the 120
			// items added show as coins earned.
			Assert.Equal(((int)run.Save.totalDistanceRun - 75).ToString(), run.Text("distance"));
			Assert.Equal("120", run.Text("coinsEarned"));
			// The bar fills as total distance / 150, so 150 of distance fills it; the energy bar's
			// 0.3 matches its "3.0 / 10.0" text.
			Assert.Equal(run.Save.totalDistanceRun / 150f, run.Get<Image>("LevelBar").fillAmount, 3);
			Assert.Equal("2.0 s  / 7 s ", run.Text("textJetPackBar"));
			Assert.Equal(0.3f, run.Get<Image>("energyBar").fillAmount, 3);
			Assert.Equal("3.0 / 10.0", run.Text("textEnergyBar"));
			Assert.Equal("LOCKED", run.Text("LevelUpText"));
			Assert.True(run.Active("HomeButton") && run.Active("RunButton"));
		}
	}

	[Fact]
	public void PickedBoxesOpenTheCardsWhoseGiftPaysAndGivesThemBack()
	{
		using (Run run = Over(0f, 0, 0f, "call GameMode GameMode.AddSecretBox"))
		{
			run.Do("wait 1");
			Assert.True(run.Active("CardsPopUp/Content"));
			Assert.False(run.Active("LevelUpPanel"));
			int soft = run.Save.batteryCells, hard = run.Save.bravoCoins;
			// A MONEY gift of 30 Gems adds 30 to bravoCoins and swaps the cards for the gift info
			// showing 30; its sell button then adds 30 battery cells and brings the cards back.
			run.Do("call GiftInfo PopUpInfo.ReciveReward null Gems 30 MONEY", "call GiftInfo PopUpInfo.Open");
			Assert.Equal(hard + 30, run.Save.bravoCoins);
			Assert.True(run.Active("GiftInfo") && !run.Active("CardsPopUp/Content"));
			Assert.Equal("30", run.Get<TextMesh>("GiftInfo/textValue").text);
			run.Do("touch GiftInfo/sellButton");
			Assert.Equal(soft + 30, run.Save.batteryCells);
			Assert.True(!run.Active("GiftInfo") && run.Active("CardsPopUp/Content"));
		}
	}

	[Fact]
	public void LevelUpSpendsCoinsRaisesTheLevelAndGivesTheBox()
	{
		using (Run run = Over(200f, 300))
		{
			run.Do("wait 5");
			// With distance 200 (bar full) and a bank of 300 + 120 earned, the level can be
			// bought.
			Assert.Equal("LEVEL UP!", run.Text("LevelUpText"));
			string o = run.Do("click LevelUpButton");
			Assert.Contains("sound: Unlock", o);
			// 420 - 200 = 220, so level 2 cost 200 coins; the experience becomes GetLevelExp(2)
			// and the distance is reset to 0.
			Assert.Equal(220, run.Save.batteryCells);
			Assert.Equal(run.Get<ExperienceModule>("Blackboard").GetLevelExp(2), run.Save.playerExperience);
			Assert.Equal(0f, run.Save.totalDistanceRun);
			Assert.Equal("LEVEL: 2", run.Text("currentLevel"));
			Assert.Equal("300", run.Text("coinsForNextLevel"));
			Assert.Equal("LEVEL 2", run.Text("LevelUpInformer/LevelText"));
			Assert.True(run.Active("LevelUpInformer") && run.Active("BoxRewardPopUp"));
			// The level informer and the box reward show, and the informer hides again after three
			// seconds.
			run.Do("wait 3");
			Assert.False(run.Active("LevelUpInformer"));
			Assert.Equal("02", run.Text("experience"));
			Assert.Equal("LOCKED", run.Text("LevelUpText"));
		}
	}

	[Fact]
	public void LockedLevelUpOpensTheStoreOnlyWhenShort()
	{
		using (Run run = Over(200f, 0))
		{
			run.Do("wait 5");
			Assert.Equal("LOCKED", run.Text("LevelUpText"));
			// Bar full but only 0 + 120 = 120 coins: the text is gray, the click logs the Locked
			// sound and opens the store, and the level stays 1.
			Assert.Equal(Color.gray, run.Get<Text>("LevelUpText").color);
			string o = run.Do("click LevelUpButton", "wait 1");
			Assert.Contains("sound: Locked", o);
			Assert.True(run.Active("Store/Content"));
			Assert.Equal(120, run.Save.batteryCells);
			Assert.Equal("LEVEL: 1", run.Text("currentLevel"));
		}
		// enough coins but the bar not full: locked, no store, no level
		using (Run run = Over(0f, 1000))
		{
			run.Do("wait 5", "click LevelUpButton", "wait 1");
			Assert.False(run.Active("Store/Content"));
			Assert.Equal(1120, run.Save.batteryCells);
			Assert.False(run.Active("BoxRewardPopUp"));
		}
		// unlocked with the run's coins not yet banked: no level, the distance is kept
		using (Run run = Over(200f, 30))
		{
			// The extra 100 items make the run's coins 220, and 30 + 220 = 250 covers 200, so
			// LEVEL UP! shows; the click still leaves level 1 and the distance untouched.
			run.Do("call GameMode GameMode.AddPowerItems 100", "wait 5");
			Assert.Equal("LEVEL UP!", run.Text("LevelUpText"));
			float distance = run.Save.totalDistanceRun;
			run.Do("click LevelUpButton");
			Assert.Equal("LEVEL: 1", run.Text("currentLevel"));
			Assert.Equal(distance, run.Save.totalDistanceRun);
		}
	}

	[Fact]
	public void VideoDoublesTheCoinsAndComesBackWhenUnavailableOrAborted()
	{
		using (Run run = Over(0f, 0))
		{
			// With no video the panel and button stay and the bank stays at 120.
			run.Do("wait 5", "video unavailable", "click DoubleCoinsButton", "wait 2");
			Assert.True(run.Active("LevelUpPanel") && run.Active("DoubleCoinsButton"));
			Assert.Equal(120, run.Save.batteryCells);
			// An aborted video logs the CoinsX2 design event with 0 and no exception, and pays
			// nothing.
			string o = run.Do("video aborted", "click DoubleCoinsButton", "wait 2");
			Assert.Contains("analytics: design VideoReward:CoinsX2:0", o);
			Assert.DoesNotContain("EXCEPTION", o);
			Assert.True(run.Active("LevelUpPanel") && run.Active("DoubleCoinsButton"));
			Assert.Equal(120, run.Save.batteryCells);
			// A finished video doubles the run's coins, 120 * 2 = 240, in bank and text, removes
			// the button and shows the home button.
			run.Do("video finished", "click DoubleCoinsButton", "wait 6");
			Assert.Equal(240, run.Save.batteryCells);
			Assert.Equal("240", run.Text("coinsEarned"));
			Assert.True(run.Active("LevelUpPanel") && run.Active("HomeButton"));
			Assert.False(run.Active("DoubleCoinsButton"));
		}
	}

	[Fact]
	public void ArmorInformerShowsTheNextArmorAndUnlockNow()
	{
		using (Run run = Over(0f, 0))
		{
			run.Do("wait 2");
			// At experience 0 the informer shows Armor1 unlocking at level 5.
			Assert.Equal("Armor1", run.Get<Image>("armorImage").sprite.name);
			Assert.Equal("5", run.Text("levelToUnlock"));
			Assert.Equal("UNLOCK AT LEVEL", run.Text("infoTextArmor"));
		}
		// With experience 2.0032 and distance 300 the informer turns to UNLOCK NOW and its
		// background button is interactable.
		using (Run run = Over(300f, 0, 2.0032f))
		{
			run.Do("wait 6");
			Assert.Equal("UNLOCK \nNOW", run.Text("infoTextArmor"));
			Assert.True(run.Get<Button>("backGroundButton").interactable);
		}
	}

	[Fact]
	public void ArmorInformerLevelsAndHidesFromFiveRanges()
	{
		// Experience 4 moves the informer to Armor2 at level 10, and experience 20 hides it.
		using (Run run = Over(0f, 0, 4f))
		{
			run.Do("wait 1");
			Assert.Equal("Armor2", run.Get<Image>("armorImage").sprite.name);
			Assert.Equal("10", run.Text("levelToUnlock"));
		}
		using (Run run = Over(0f, 0, 20f))
		{
			run.Do("wait 1");
			Assert.False(run.Active("ArmorInformer"));
		}
	}

	[Fact]
	public void BoxRewardsPayAndShow()
	{
		using (Run run = Over(0f, 0))
		{
			// At experience 0 the box pays 50 coins: 120 + 50 = 170, shown with the money pop-up
			// state.
			run.Do("wait 5", "call BoxReward BoxReward.GiveReward");
			Assert.Equal(170, run.Save.batteryCells);
			Assert.Equal("50", run.Text("BoxRewardPopUp/textValue"));
			Assert.Equal("PopUpBoxMoney", run.Get<Animator>("BoxRewardPopUp").currentState);
			// At experience 1.5 the box adds 2 to the JETPACK extra power-up, shown as "+2 s.",
			// with no take button.
			run.Save.playerExperience = 1.5f;
			run.Do("click OkButton", "call BoxReward BoxReward.GiveReward");
			Assert.Equal(2f, run.Save.extraPowerUp["JETPACK"]);
			Assert.Equal("+2 s.", run.Text("BoxRewardPopUp/textValue"));
			Assert.False(run.Active("TakeButton"));
			// At experience 2.5 the box adds the HeavyPlate armor and shows the armor card, with
			// neither take nor sell button.
			run.Save.playerExperience = 2.5f;
			run.Do("click OkButton", "call BoxReward BoxReward.GiveReward");
			Assert.Contains("HeavyPlate", run.Save.customization);
			Assert.Equal("armorCard", run.Get<Image>("rewardImage").sprite.name);
			Assert.False(run.Active("TakeButton") || run.Active("SellButton"));
			ExperienceModule xp = run.Get<ExperienceModule>("Blackboard");
			run.Save.playerExperience = xp.GetLevelExp(5);
			// ShowArmorImage at the experience of level 5, then of level 10, must echo Armor1 then
			// Armor2.
			string first = run.Do("call BoxRewardPopUp PopUpInfoBoxReward.ShowArmorImage");
			run.Save.playerExperience = xp.GetLevelExp(10);
			Assert.Equal(new[] { "Armor1 (Sprite)", "Armor2 (Sprite)" }, Results(first + run.Do("call BoxRewardPopUp PopUpInfoBoxReward.ShowArmorImage")));
		}
	}

	[Fact]
	public void SkinRewardTakeEquipsAndPaysHalfSellPays()
	{
		using (Run run = Over(0f, 0, 1f))
		{
			// With Default and Gold already owned and experience 1, the box offers a skin worth
			// 500.
			run.Save.customization.AddRange(new[] { "Default", "Gold" });
			run.Do("wait 5", "call BoxReward BoxReward.GiveReward");
			Assert.Equal("500", run.Text("BoxRewardPopUp/textValue"));
			Assert.True(run.Active("TakeButton") && run.Active("SellButton"));
			// Taking with only the 120 coins opens the store and equips nothing.
			run.Do("click TakeButton", "wait 1");
			Assert.True(run.Active("Store/Content"));
			Assert.Null(run.Save.equipedSkin);
			run.Save.batteryCells = 1000;
			// Taking with 1000 equips Crimson and costs half the 500: 1000 - 250 = 750; selling
			// the next box's skin pays the full 500, 750 + 500 = 1250.
			run.Do("click TakeButton");
			Assert.Equal("Crimson", run.Save.equipedSkin.name);
			Assert.Equal(750, run.Save.batteryCells);
			Assert.False(run.Active("BoxRewardPopUp"));
			run.Do("call BoxReward BoxReward.GiveReward", "click SellButton");
			Assert.Equal(1250, run.Save.batteryCells);
		}
	}

	[Fact]
	public void ExperienceRulesThroughTheCallCommand()
	{
		using (Run run = new Run())
		{
			// The echoed values are compared as text, so float formatting matters: GetRank 10
			// gives 18.55, GetRankNumber 1.0004 gives 1 and its rounded form 2, GetLevelExp 2
			// gives 1.0003998, GetLevelProgress 0.25 gives 0.49995005 and GetLevelCoins 3 gives
			// 300.
			string o = run.Do("call Blackboard ExperienceModule.GetRank 10", "call Blackboard ExperienceModule.GetRankNumber 1.0004", "call Blackboard ExperienceModule.GetRankNumberRounded 1.0004", "call Blackboard ExperienceModule.GetLevelExp 2", "call Blackboard ExperienceModule.GetLevelProgress 0.25", "call Blackboard ExperienceModule.GetLevelCoins 3");
			Assert.Equal(new[] { "18.55", "1", "2", "1.0003998", "0.49995005", "300" }, Results(o));
			// Edges: GetRank 0 gives 1, GetLevelExp 200 and GetRank 1000 both give 100, and
			// GetLevelProgress 100 gives -1.
			o = run.Do("call Blackboard ExperienceModule.GetRank 0", "call Blackboard ExperienceModule.GetLevelExp 200", "call Blackboard ExperienceModule.GetLevelProgress 100", "call Blackboard ExperienceModule.GetRank 1000");
			Assert.Equal(new[] { "1", "100", "-1", "100" }, Results(o));
			// Turning minLevelReturnsOne off makes GetRank 0 give 0 instead of 1.
			run.Get<ExperienceModule>("Blackboard").minLevelReturnsOne = false;
			Assert.Equal(new[] { "0" }, Results(run.Do("call Blackboard ExperienceModule.GetRank 0")));
		}
	}

	static string[] Results(string _output)
	{
		List<string> r = new List<string>();
		// Keeps each line's text after the "=> " prefix, trimmed, which also drops a trailing
		// carriage return, in output order; other lines are skipped, so the array lines up with
		// the calls only when each call echoes one such line.
		foreach (string line in _output.Split('\n'))
			if (line.StartsWith("=> "))
				r.Add(line.Substring(3).Trim());
		return r.ToArray();
	}
}
