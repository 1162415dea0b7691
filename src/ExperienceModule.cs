/*
 * Maps experience to rank and back through a pair of curves, and derives coin and play-time
 * figures from them. experienceCurve turns normalised experience into a normalised level. Awake
 * builds invertedExperienceCurve from its keys for the reverse lookup, and both curves are scaled
 * by topLevel and maxExperienceToMaxLevel.
 */
using UnityEngine;

public class ExperienceModule : MonoBehaviour {
	public AnimationCurve experienceCurve; // 0 a 1
	public int levelToCheck; // Debug
	public bool minLevelReturnsOne = false;

	public AnimationCurve invertedExperienceCurve; // Inverse of experience curve

	// Level && rank system.
	public float topLevel = 100f;
	public float maxExperienceToMaxLevel = 100f;

	// Multiplier on the score (to have fractional points) and returning of base coins per level. 
	public float multiplierCoins = 0.05f;
	public int coinsMinAmount = 100;
	public int coinMultiplierPerLevel = 50;

	void Awake(){

		// Evaluate() queries returns value giving x. Evaluate gives us values of a curve giving a X from 0 to 1, and we don't want that

		foreach (Keyframe key in experienceCurve.keys) {	

			// Swapping time and value mirrors each key, and the slope of an inverse function is
			// the reciprocal of the original slope. The keys are added to whatever the inverted
			// curve already holds.
			Keyframe reverseKey = new Keyframe(key.value, key.time, 1/key.inTangent, 1/key.outTangent);
			invertedExperienceCurve.AddKey(reverseKey);			
		}
	}

	public float GetLevelExp(float _levelToCheck){

		// For example, with topLevel 100, maxExperienceToMaxLevel 100 and a straight-line curve,
		// level 50 reads 0.5 and returns 50 experience.
		float result =invertedExperienceCurve.Evaluate(_levelToCheck/topLevel);

		return Mathf.Clamp(result *  maxExperienceToMaxLevel, 0, maxExperienceToMaxLevel);
	}

	public int GetLevelCoins(float _levelToCheck){
		return (int)(_levelToCheck * coinsMinAmount);
	}

	public float GetNormalizedLevelCoinsValue(int currentCoins, float _levelToCheck){

		// With 50 experience and a multiplierCoins of 0.05 the divisor is 2.5, so 5 coins give 2.
		return currentCoins / (GetLevelExp(_levelToCheck) * multiplierCoins);
	}

	public int GetCoinsLevel(int _levelToCheck){
		int result =  _levelToCheck * coinMultiplierPerLevel;

		return result;
	}

	public float GetRank (float _experience){

		float pointLook = _experience / maxExperienceToMaxLevel;

		float result = experienceCurve.Evaluate(pointLook)*topLevel;

		if(minLevelReturnsOne){
			return Mathf.Clamp(result, 1, topLevel);
		}

		return Mathf.Clamp(result, 0, topLevel);
	}

	public float GetRankNumber(float _experience){
		return Mathf.Floor (GetRank (_experience));
	}

	public int GetRankNumberRounded(float _experience){
		
		return (int)Mathf.Round(GetRank (_experience));
	}

	float GetRoundedRank(float _experience){
		
		float pointLook = _experience / maxExperienceToMaxLevel;
		
		float result = experienceCurve.Evaluate (pointLook) * topLevel;        
		
		return Mathf.Clamp (Mathf.Floor(result), 0, topLevel);  
	}

	public float GetLevelProgress(float _experience){
		
		float currentLevel = GetRoundedRank (_experience);

		// Returns -1 at the top level, where there is no next level. Otherwise, with the
		// straight-line curve, 42.5 experience is level 42 and halfway to 43, giving 0.5.
		if (currentLevel == topLevel)
			return -1;
		else{
			float expToCurrentLevel = GetLevelExp (currentLevel);
			float expToNextLevel = GetLevelExp (currentLevel+1);
			
			return (_experience - expToCurrentLevel)/(expToNextLevel - expToCurrentLevel);
		}           
	}

	float CheckGlobalGameplayTimeForLevel(int _level, float _xpPerMinute){
		// Experience divided by experience per minute gives minutes; the further division by 60
		// gives hours.
		float timeForThisLevel = GetLevelExp(_level)/_xpPerMinute/60;		
		return timeForThisLevel;
	}

	float CheckGameplayTimeSiceTheLastLevel(int _level, float _xpPerMinute){
		
		int lastLevel = Mathf.Clamp(_level-1, 0, int.MaxValue);
		float experience = GetLevelExp(_level);
		float experienceLastLevel = GetLevelExp(lastLevel);
		
		float timeFromThisLevelToTheLast = (experience - experienceLastLevel)/_xpPerMinute/60;
		
		return timeFromThisLevelToTheLast;
	}
}
