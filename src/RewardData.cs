/*
 * Serializable reward description: a RewardType that defaults to NONE, an experience threshold and
 * a list of PowReward entries.
 */
using System;
using System.Collections.Generic;
[Serializable]
public class RewardData{
	
	public RewardType type=RewardType.NONE;
	
	public float _experienceRequired;
	public float experienceRequired {
		get{
			return(_experienceRequired);
		}
		set{
			// A zero or negative value falls back to 1000, so setting -5 stores 1000.
			_experienceRequired = (value>0)?value:1000;
		}
	}
	public List<PowReward> powReward;
	
	public RewardData(){}
	
	/// <summary>
	/// Goes through the property, so the same fallback applies.
	/// </summary>
	public void SetExperienceRequired(float _experienceRequired){
		this.experienceRequired = _experienceRequired;
	}
}
