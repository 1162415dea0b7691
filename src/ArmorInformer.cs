/*
 * Shows the player which armor unlocks next and at what level, and runs a timed in/out cycle of
 * Animator clips. Every level check uses the rounded rank from Blackboard's experience module and
 * BoxReward's levelsRangeForArmorReward, the rank spacing between armor rewards. Update drives
 * ShowArmorInformer while activateAnimation is set, and ActiveAnimation, DelayAnimationHandler and
 * ResetAnimation restart or close the cycle at ranks tied to that range.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArmorInformer : MonoBehaviour
{
	public enum AnimationCondition
	{
		TIME,
		LEVEL
	}

	public Image backGround;

	public Button backGroundButton;

	public Image armorImage;

	public Image ExperienceBar;

	public List<Sprite> armors = new List<Sprite>();

	public float timeToPlayAnimation = 3f;

	public float timeAnimationIn = 1f;

	public float timeAnimationOut = 3f;

	public int levelsToShowInfo = 3;

	public Text levelToUnlock;

	public Text infoTextArmor;

	public bool activateAnimation = true;

	public AnimationCondition animationCondition;

	private bool _playAnimation;

	private float _timeAnimationPlaying;

	public string unlockText = "UNLOCK \nNOW";

	private bool _activateAnimationAtStart;

	private Animator anim;

	private void Start()
	{
		this._timeAnimationPlaying = 1f;
		this.anim = base.GetComponent<Animator>();
		this.SetInformation();
	}

	private void Update()
	{
		int rankNumberRounded = Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
		// With a range of 5 the informer hides itself from rank 25 on, though ShowArmorInformer
		// still runs for that frame.
		if (rankNumberRounded >= BoxReward.instance.rewardBoxConfig.levelsRangeForArmorReward * 5)
		{
			base.gameObject.SetActive(false);
		}
		if (this.activateAnimation)
		{
			this.ShowArmorInformer();
		}
	}

	public void ShowArmorInformer()
	{
		int rank = Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
		bool canUnlock = false;
		this._timeAnimationPlaying -= Time.deltaTime;
		// Each time the countdown runs out the phase flips: an "In" clip then holds for
		// timeAnimationOut, and an "Out" clip for timeAnimationIn.
		if (this._timeAnimationPlaying <= 0f)
		{
			this._playAnimation = !this._playAnimation;
			if (this._playAnimation)
			{
				// The armor counts as unlockable when the next rank is a multiple of the range and
				// the experience bar is exactly full. With range 5, rank 4 gives 5 % 5 == 0.
				canUnlock = (rank + 1) % BoxReward.instance.rewardBoxConfig.levelsRangeForArmorReward == 0 && this.ExperienceBar.fillAmount == 1f;
				if (canUnlock)
				{
					this.backGroundButton.interactable = true;
					this.unlockText = "UNLOCK \nNOW";
					this.infoTextArmor.text = this.unlockText;
					// Both assignments leave activateAnimation false here for either condition, so
					// the cycle stops after the unlocked clip.
					this.activateAnimation = this.animationCondition != AnimationCondition.LEVEL;
					if (this.animationCondition != AnimationCondition.LEVEL)
					{
						this.activateAnimation = !canUnlock;
					}
					this.anim.Play("InformerUnlockedIn");
					this._timeAnimationPlaying = this.timeAnimationOut;
				}
				else
				{
					this.backGroundButton.interactable = false;
					this.unlockText = "UNLOCK AT LEVEL";
					this.infoTextArmor.text = this.unlockText;
					this.anim.Play("InformerIn");
					this._timeAnimationPlaying = this.timeAnimationOut;
				}
			}
			else
			{
				this.anim.Play("InformerOut");
				// canUnlock is still false on this path, so TIME keeps the cycle running and LEVEL
				// stops it after this clip.
				this.activateAnimation = this.animationCondition != AnimationCondition.LEVEL;
				if (this.animationCondition != AnimationCondition.LEVEL)
				{
					this.activateAnimation = !canUnlock;
				}
				this._timeAnimationPlaying = this.timeAnimationIn;
			}
		}
	}

	public void SetInformation()
	{
		int level = Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
		int armorLevelsRange = BoxReward.instance.rewardBoxConfig.levelsRangeForArmorReward;
		int nextArmor = 0;
		// Picks the first armor whose threshold range * (i + 1) is above the level: range 5 and
		// level 7 select armors[1] and show 10. Past the last armor, nextArmor stays 0 and the
		// text falls back to the range itself.
		for (int i = 0; i < this.armors.Count; i++)
		{
			if (level < armorLevelsRange * (i + 1))
			{
				nextArmor = i + 1;
				this.armorImage.sprite = this.armors[i];
				break;
			}
		}
		level = armorLevelsRange * nextArmor;
		Debug.LogWarning("Nivel actual: " + level);
		if (level <= 0)
		{
			this.levelToUnlock.text = armorLevelsRange.ToString();
		}
		else
		{
			this.levelToUnlock.text = level.ToString();
		}
	}

	public void ActiveAnimation(bool _active)
	{
		int rankNumberRounded = Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
		// This applies only at ranks that are multiples of levelsToShowInfo or one below an armor
		// level. Clearing _playAnimation makes the next toggle play an "In" clip.
		if (rankNumberRounded % this.levelsToShowInfo == 0 || (rankNumberRounded + 1) % BoxReward.instance.rewardBoxConfig.levelsRangeForArmorReward == 0)
		{
			this._playAnimation = false;
			this.activateAnimation = _active;
		}
	}

	public void ResetAnimation()
	{
		int rankNumberRounded = Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
		if (rankNumberRounded % BoxReward.instance.rewardBoxConfig.levelsRangeForArmorReward == 0)
		{
			this.anim.Play("InformerUnlockedOut");
		}
	}

	private IEnumerator DelayAnimation(float _delay)
	{
		int loopCounter = 0;
		while (true)
		{
			// Polls once per frame, logging each pass, until the customization changer plays
			// "CustomizerChangerOut". It then waits _delay and restarts the cycle with refreshed
			// information.
			if (BoxReward.instance.customizationChanger.GetComponent<Animation>().IsPlaying("CustomizerChangerOut"))
			{
				yield return new WaitForSeconds(_delay);
				this.SetInformation();
				this._playAnimation = false;
				this.activateAnimation = true;
				yield break;
			}
			yield return null;
			loopCounter++;
			Debug.LogWarning("Ciclos!!!!!" + loopCounter);
		}
	}

	public void DelayAnimationHandler(float _delay)
	{
		int rankNumberRounded = Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
		if (rankNumberRounded % BoxReward.instance.rewardBoxConfig.levelsRangeForArmorReward == 0)
		{
			base.StartCoroutine(this.DelayAnimation(_delay));
		}
	}
}
