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
		Run run = new Run("wait 6");
		run.Save.totalDistanceRun = _dist;
		run.Save.batteryCells = _bank;
		run.Save.playerExperience = _exp;
		run.Do("click PlayButton", "wait 5", _extra, "key Space", "click GiveUpButton");
		return run;
	}

	static string T(Run _run, string _name)
	{
		return _run.Get<Text>(_name).text;
	}

	static bool On(Run _run, string _name)
	{
		return _run.Find(_name).activeInHierarchy;
	}

	[Fact]
	public void GameOverCountsUpTheLevelUpPanel()
	{
		using (Run run = Over(75f, 0))
		{
			Assert.True(On(run, "LevelUpPanel"));
			Assert.False(On(run, "CardsPopUp/Content"));
			Assert.False(On(run, "HomeButton"));
			run.Do("wait 5");
			Assert.Equal("01", T(run, "experience"));
			Assert.Equal(((int)run.Save.totalDistanceRun - 75).ToString(), T(run, "distance"));
			Assert.Equal("120", T(run, "coinsEarned"));
			Assert.Equal(run.Save.totalDistanceRun / 150f, run.Get<Image>("LevelBar").fillAmount, 3);
			Assert.Equal("2.0 s  / 7 s ", T(run, "textJetPackBar"));
			Assert.Equal(0.3f, run.Get<Image>("energyBar").fillAmount, 3);
			Assert.Equal("3.0 / 10.0", T(run, "textEnergyBar"));
			Assert.Equal("LOCKED", T(run, "LevelUpText"));
			Assert.True(On(run, "HomeButton") && On(run, "RunButton"));
		}
	}

	[Fact]
	public void PickedBoxesOpenTheCardsInstead()
	{
		using (Run run = Over(0f, 0, 0f, "call GameMode GameMode.AddSecretBox"))
		{
			run.Do("wait 1");
			Assert.True(On(run, "CardsPopUp/Content"));
			Assert.False(On(run, "LevelUpPanel"));
		}
	}

	[Fact]
	public void LevelUpSpendsCoinsRaisesTheLevelAndGivesTheBox()
	{
		using (Run run = Over(200f, 300))
		{
			run.Do("wait 5");
			Assert.Equal("LEVEL UP!", T(run, "LevelUpText"));
			string o = run.Do("click LevelUpButton");
			Assert.Contains("sound: Unlock", o);
			Assert.Equal(220, run.Save.batteryCells);
			Assert.Equal(run.Get<ExperienceModule>("Blackboard").GetLevelExp(2), run.Save.playerExperience);
			Assert.Equal(0f, run.Save.totalDistanceRun);
			Assert.Equal("LEVEL: 2", T(run, "currentLevel"));
			Assert.Equal("300", T(run, "coinsForNextLevel"));
			Assert.Equal("LEVEL 2", T(run, "LevelUpInformer/LevelText"));
			Assert.True(On(run, "LevelUpInformer") && On(run, "BoxRewardPopUp"));
			run.Do("wait 3");
			Assert.False(On(run, "LevelUpInformer"));
			Assert.Equal("02", T(run, "experience"));
			Assert.Equal("LOCKED", T(run, "LevelUpText"));
		}
	}

	[Fact]
	public void LockedLevelUpOpensTheStoreOnlyWhenShort()
	{
		using (Run run = Over(200f, 0))
		{
			run.Do("wait 5");
			Assert.Equal("LOCKED", T(run, "LevelUpText"));
			Assert.Equal(Color.gray, run.Get<Text>("LevelUpText").color);
			string o = run.Do("click LevelUpButton", "wait 1");
			Assert.Contains("sound: Locked", o);
			Assert.True(On(run, "Store/Content"));
			Assert.Equal(120, run.Save.batteryCells);
			Assert.Equal("LEVEL: 1", T(run, "currentLevel"));
		}
		// enough coins but the bar not full: locked, no store, no level
		using (Run run = Over(0f, 1000))
		{
			run.Do("wait 5", "click LevelUpButton", "wait 1");
			Assert.False(On(run, "Store/Content"));
			Assert.Equal(1120, run.Save.batteryCells);
			Assert.False(On(run, "BoxRewardPopUp"));
		}
	}

	[Fact]
	public void VideoDoublesTheCoinsAndComesBackWhenUnavailable()
	{
		using (Run run = Over(0f, 0))
		{
			run.Do("wait 5", "video unavailable", "click DoubleCoinsButton", "wait 2");
			Assert.True(On(run, "LevelUpPanel") && On(run, "DoubleCoinsButton"));
			Assert.Equal(120, run.Save.batteryCells);
			run.Do("video finished", "click DoubleCoinsButton", "wait 6");
			Assert.Equal(240, run.Save.batteryCells);
			Assert.Equal("240", T(run, "coinsEarned"));
			Assert.True(On(run, "LevelUpPanel") && On(run, "HomeButton"));
			Assert.False(On(run, "DoubleCoinsButton"));
		}
	}

	[Fact]
	public void ArmorInformerShowsTheNextArmorAndUnlockNow()
	{
		using (Run run = Over(0f, 0))
		{
			run.Do("wait 2");
			Assert.Equal("Armor1", run.Get<Image>("armorImage").sprite.name);
			Assert.Equal("5", T(run, "levelToUnlock"));
			Assert.Equal("UNLOCK AT LEVEL", T(run, "infoTextArmor"));
		}
		using (Run run = Over(300f, 0, 2.0032f))
		{
			run.Do("wait 6");
			Assert.Equal("UNLOCK \nNOW", T(run, "infoTextArmor"));
			Assert.True(run.Get<Button>("backGroundButton").interactable);
		}
	}

	[Fact]
	public void ArmorInformerLevelsAndHidesFromFiveRanges()
	{
		using (Run run = Over(0f, 0, 4f))
		{
			run.Do("wait 1");
			Assert.Equal("Armor2", run.Get<Image>("armorImage").sprite.name);
			Assert.Equal("10", T(run, "levelToUnlock"));
		}
		using (Run run = Over(0f, 0, 20f))
		{
			run.Do("wait 1");
			Assert.False(On(run, "ArmorInformer"));
		}
	}

	[Fact]
	public void BoxRewardsPayAndShow()
	{
		using (Run run = Over(0f, 0))
		{
			run.Do("wait 5", "call BoxReward BoxReward.GiveReward");
			Assert.Equal(170, run.Save.batteryCells);
			Assert.Equal("50", T(run, "BoxRewardPopUp/textValue"));
			Assert.Equal("PopUpBoxMoney", run.Get<Animator>("BoxRewardPopUp").currentState);
			run.Save.playerExperience = 1.5f;
			run.Do("click OkButton", "call BoxReward BoxReward.GiveReward");
			Assert.Equal(2f, run.Save.extraPowerUp["JETPACK"]);
			Assert.Equal("+2 s.", T(run, "BoxRewardPopUp/textValue"));
			Assert.False(On(run, "TakeButton"));
			run.Save.playerExperience = 2.5f;
			run.Do("click OkButton", "call BoxReward BoxReward.GiveReward");
			Assert.Contains("HeavyPlate", run.Save.customization);
			Assert.Equal("armorCard", run.Get<Image>("rewardImage").sprite.name);
			Assert.False(On(run, "TakeButton") || On(run, "SellButton"));
		}
	}

	[Fact]
	public void SkinRewardTakeEquipsAndPaysHalfSellPays()
	{
		using (Run run = Over(0f, 0, 1f))
		{
			run.Save.customization.AddRange(new[] { "Default", "Gold" });
			run.Do("wait 5", "call BoxReward BoxReward.GiveReward");
			Assert.Equal("500", T(run, "BoxRewardPopUp/textValue"));
			Assert.True(On(run, "TakeButton") && On(run, "SellButton"));
			run.Do("click TakeButton", "wait 1");
			Assert.True(On(run, "Store/Content"));
			Assert.Null(run.Save.equipedSkin);
			run.Save.batteryCells = 1000;
			run.Do("click TakeButton");
			Assert.Equal("Crimson", run.Save.equipedSkin.name);
			Assert.Equal(750, run.Save.batteryCells);
			Assert.False(On(run, "BoxRewardPopUp"));
			run.Do("call BoxReward BoxReward.GiveReward", "click SellButton");
			Assert.Equal(1250, run.Save.batteryCells);
		}
	}

	[Fact]
	public void ExperienceRulesThroughTheCallCommand()
	{
		using (Run run = new Run())
		{
			string o = run.Do("call Blackboard ExperienceModule.GetRank 10", "call Blackboard ExperienceModule.GetRankNumber 1.0004", "call Blackboard ExperienceModule.GetRankNumberRounded 1.0004", "call Blackboard ExperienceModule.GetLevelExp 2", "call Blackboard ExperienceModule.GetLevelProgress 0.25", "call Blackboard ExperienceModule.GetLevelCoins 3");
			Assert.Equal(new[] { "18.55", "1", "2", "1.0003998", "0.49995005", "300" }, Results(o));
			o = run.Do("call Blackboard ExperienceModule.GetRank 0", "call Blackboard ExperienceModule.GetLevelExp 200", "call Blackboard ExperienceModule.GetLevelProgress 100", "call Blackboard ExperienceModule.GetRank 1000");
			Assert.Equal(new[] { "1", "100", "-1", "100" }, Results(o));
			run.Get<ExperienceModule>("Blackboard").minLevelReturnsOne = false;
			Assert.Equal(new[] { "0" }, Results(run.Do("call Blackboard ExperienceModule.GetRank 0")));
		}
	}

	static string[] Results(string _output)
	{
		List<string> r = new List<string>();
		foreach (string line in _output.Split('\n'))
			if (line.StartsWith("=> "))
				r.Add(line.Substring(3).Trim());
		return r.ToArray();
	}
}
