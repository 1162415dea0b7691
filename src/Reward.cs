using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class Reward : UnityEngine.MonoBehaviour
{
    public RewardType type;
    public Reward() { }
    public Reward(RewardType rewardType) { type = rewardType; }
}
