/*
 * Unity component that carries a RewardType on its GameObject.
 */
using UnityEngine;

public class Reward : MonoBehaviour
{
    public RewardType type;
    public Reward() { }
    public Reward(RewardType rewardType) { type = rewardType; }
}
