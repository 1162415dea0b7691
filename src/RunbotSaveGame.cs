/*
 * Holds everything written to the save file: balances of both coin types, lifetime statistics,
 * first-time flags, volumes, power-up levels, owned customization and mission progress. Blackboard
 * serializes it as JSON with fields included, so fields missing from a loaded file keep the
 * initial values below. SetBankData handles coin changes and notifies listeners about soft coins.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RunbotSaveGame
{
	public enum COIN_TYPES { Soft, Hard }
	public enum ROBOT_UPGRADES { DefenseReactiveArmor, WeaponsAutoTargetMissiles, SystemsJetpack, SystemMagneticField, DefenseAutoShield }

	public delegate void OnBatteryBankChanged(int _currentBank, int _quantity);
	public event OnBatteryBankChanged onBatteryBankChangedEvent;

	public int batteryCells;
	public int bravoCoins;
	public float totalBatteriesPicked;
	public float totalBravocoinsPicked;
	public float playerExperience;
	public float totalDistanceRun;
	public float bestRecord;
	public float totalPlayedSeconds;
	public int currentDistProg;
	public int numberOfPurchases;
	public int timesPlayed;
	public int hardcoreCounter;
	public int casualCounter;

	public bool firstTimeCoinsAssigned = true;
	public bool firstTimeGamePlay = true;
	public bool firstTimeInterstitial = true;
	public bool fiksuGoodPlayerSended;

	public float soundVolume = 1f;
	public float musicVolume = 1f;

	public float maxPowerUpTime = 7f;
	public float currentPowerUpTime = 2f;
	public PowerUpData powerUpCoins = new PowerUpData(1f, 3f);
	public PowerUpData powerUpDistance = new PowerUpData(1f, 3f);
	public PowerUpData powerUpJetpack = new PowerUpData(2f, 7f);
	public PowerUpData powerUpMagnetic = new PowerUpData(2f, 7f);
	public PowerUpData powerUpSpeed = new PowerUpData(1f, 3f);
	public PowerUpData powerUpStrength = new PowerUpData(3f, 10f);
	public Dictionary<string, float> extraPowerUp = new Dictionary<string, float>();

	public Dictionary<ROBOT_UPGRADES, int> robotUpgrades = new Dictionary<ROBOT_UPGRADES, int>();
	public List<string> customization = new List<string>();
	public SkinsManager.ElementDefinition equipedSkin;
	public string lastPlayerSurpassedID;
	public Dictionary<string, float> missionsProgress = new Dictionary<string, float>();

	public void SetBankData(COIN_TYPES _type, int _quantity)
	{
		if (_type == COIN_TYPES.Hard)
		{
			// Spending passes a negative quantity, which lowers the balance but leaves the
			// lifetime total unchanged.
			this.bravoCoins += _quantity;
			if (_quantity > 0)
				this.totalBravocoinsPicked += _quantity;
			return;
		}
		this.batteryCells += _quantity;
		if (_quantity > 0)
			this.totalBatteriesPicked += _quantity;
		// Only soft coins raise the event: starting from 50 cells, SetBankData(Soft, -20) leaves
		// 30 and sends (30, -20).
		if (this.onBatteryBankChangedEvent != null)
			this.onBatteryBankChangedEvent(this.batteryCells, _quantity);
	}

	public int GetUpgradeLevel(ROBOT_UPGRADES _upgrade)
	{
		int level;
		// An upgrade that was never bought is absent and reads as level 0.
		this.robotUpgrades.TryGetValue(_upgrade, out level);
		return level;
	}

	public int NumberOfPurchasableItems()
	{
		// Before a SkinsManager exists, nothing counts as purchasable.
		if (SkinsManager.Instance == null)
			return 0;
		int count = 0;
		foreach (SkinsManager.ElementDefinition element in SkinsManager.Instance.elements)
		{
			// Counts unowned skins priced at or below the soft-coin balance; armors never count.
			if (element.type == SkinsManager.ElementType.SKIN && !this.customization.Contains(element.name) && element.price <= this.batteryCells)
				count++;
		}
		return count;
	}
}
