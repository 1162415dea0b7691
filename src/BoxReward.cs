/*
 * Picks and grants the reward from a reward box according to the player's rank, fills the reward
 * pop-up, saves and opens it. Rank comes from ExperienceModule applied to the saved experience and
 * selects an entry of rewards. On multiples of the configured armor interval an unowned armor is
 * granted instead. Ownership is read from the save's customization list, so only unowned skins and
 * armors are offered.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoxReward : MonoBehaviour
{
	public static BoxReward instance;

	public RewardBoxConfig rewardBoxConfig;
	public GameObject customizationChanger;
	public List<RewardData> rewards = new List<RewardData>();
	public PopUpInfoBoxReward boxRewardPopUp;

	public Sprite skinSprite;
	public Sprite armorSprite;
	public List<Sprite> powerUpSprites = new List<Sprite>();
	public string moneyAnimation = "PopUpBoxMoney";
	public string powerUpAnimation = "PopUpBoxPowerUp";

	private void Awake()
	{
		BoxReward.instance = this;
	}

	private int GetLevel()
	{
		return Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
	}

	public RewardData GetcurrentReward()
	{
		// Ranks past the end of rewards reuse the last entry: with five entries, rank 7 gives
		// index 4.
		return this.rewards[Mathf.Clamp(this.GetLevel(), 0, this.rewards.Count - 1)];
	}

	public void GiveReward()
	{
		int level = this.GetLevel();
		RewardData reward = this.GetcurrentReward();
		List<SkinsManager.ElementDefinition> armors = this.FindElements(SkinsManager.ElementType.ARMOR);
		List<SkinsManager.ElementDefinition> skins = this.FindElements(SkinsManager.ElementType.SKIN);
		// Armor wins whenever the rank is a multiple of the interval, rank 0 included; with an
		// interval of 5, ranks 0, 5 and 10 grant the first unowned armor while one remains.
		if (level % this.rewardBoxConfig.levelsRangeForArmorReward == 0 && armors.Count > 0)
		{
			Blackboard.Instance.saveData.customization.Add(armors[0].name);
			this.boxRewardPopUp.imageReward.sprite = this.armorSprite;
			this.boxRewardPopUp.SetPopUpInformation(armors[0]);
		}
		else if (reward.type == RewardType.SKIN && skins.Count > 0)
		{
			SkinsManager.ElementDefinition skin = skins[Random.Range(0, skins.Count)];
			this.ShowButtons(true);
			this.boxRewardPopUp.SetSkinRobot(skin);
			this.boxRewardPopUp.ReciveReward(this.skinSprite, skin.name, skin.price, RewardType.SKIN);
			this.boxRewardPopUp.SetPopUpInformation(skin);
		}
		else if (reward.type == RewardType.MONEY || reward.type == RewardType.SKIN)
		{
			// Also reached by a SKIN reward when every skin is already owned, which turns it into
			// coins scaled by level.
			MoneyGift gift = new MoneyGift();
			gift.minQuantity = this.rewardBoxConfig.moneyRewardBase;
			gift.moneyQuantity = gift.AdaptMoneyRewardForLevel(level);
			this.boxRewardPopUp.ReciveReward(this.boxRewardPopUp.imageCoin, "null", gift.moneyQuantity, RewardType.NONE);
			this.boxRewardPopUp.SetPopUpInformation(gift.moneyQuantity);
			this.boxRewardPopUp.SetAnimationToPlay(this.moneyAnimation);
		}
		else if (reward.type == RewardType.POWERUP)
		{
			this.ShowButtons(false);
			// Each power-up's sprite is found by its type's enum value, so powerUpSprites must
			// follow that enum's order.
			foreach (PowReward pow in reward.powReward)
			{
				this.boxRewardPopUp.ReciveRewardPowerUp(this.powerUpSprites[(int)pow.powType], pow.name, pow.value, pow.powType.ToString());
			}
			this.boxRewardPopUp.SetAnimationToPlay(this.powerUpAnimation);
		}
		// Saving before the pop-up opens writes the armor added above to disk right away.
		Blackboard.Instance.SaveGame();
		this.boxRewardPopUp.Open();
	}

	private List<SkinsManager.ElementDefinition> FindElements(SkinsManager.ElementType _type)
	{
		return SkinsManager.Instance.elements.FindAll(e => e.type == _type && !Blackboard.Instance.saveData.customization.Contains(e.name));
	}

	private void ShowButtons(bool _active)
	{
		this.boxRewardPopUp.takeButton.gameObject.SetActive(_active);
		this.boxRewardPopUp.sellButton.SetActive(_active);
	}
}
