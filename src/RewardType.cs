/// <summary>
/// Kinds of reward; BoxReward hands NONE to its pop-up for coin payouts.
/// </summary>
public enum RewardType
{
	NONE,
	MONEY,
	SKIN,
	ARMOR,
	POWERUP
}
