using System;

[Serializable]
public class RewardBoxConfig : System.Object
{
    public int moneyRewardBase;
    public int skinsCanBeUnlockedPerRange;

    public int specialSkinsStartLevel;
    public int specialSkinsCanBeUnlockedPerRange;

    public int levelsRangeForArmorReward;
}
