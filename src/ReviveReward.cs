/*
 * Picks a random power-up reward for reviving, shows its seconds as +N s., and adds them to the
 * saved extra power-up time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReviveReward : MonoBehaviour
{
	public List<PowReward> rewards = new List<PowReward>();

	private PowReward currentReward;

	public void SetReviveReward()
	{
		this.currentReward = this.rewards[Random.Range(0, this.rewards.Count)];
		base.GetComponentInChildren<Text>().text = "+" + this.currentReward.value + " s.";
	}

	public void AddPowerUpToList()
	{
		// Needs SetReviveReward to have run first; time already stored is kept, so 3 stored plus a
		// value of 5 gives 8. Nothing is saved here.
		Dictionary<string, float> extra = Blackboard.Instance.saveData.extraPowerUp;
		string key = this.currentReward.powType.ToString();
		float seconds;
		extra.TryGetValue(key, out seconds);
		extra[key] = seconds + this.currentReward.value;
	}
}
