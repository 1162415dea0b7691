/*
 * Serializable group of integer settings for money, skin and armor rewards, kept as plain public
 * fields.
 */
using System;

[Serializable]
public class RewardBoxConfig
{
    public int moneyRewardBase;
    public int skinsCanBeUnlockedPerRange;

    public int specialSkinsStartLevel;
    public int specialSkinsCanBeUnlockedPerRange;

    public int levelsRangeForArmorReward;
}
