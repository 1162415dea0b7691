/*
 * Box-reward variant of the canvas popup. SetPopUpInformation picks the card sprite, price text,
 * button visibility and sound, and for armour or skins the Animator state; Open then shows the
 * panel and plays that state once. A money reward sets no animation, so SetAnimationToPlay must be
 * called before Open or Open does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopUpInfoBoxReward : PopUpInfoCanvas
{
    public Button takeButton;
    public Button okButton;

    public Sprite moneyCard;
    public Sprite skinCard;
    public Sprite armorCard;
    public List<Sprite> armorSprites;
    public Image rewardImage;

    public enum StatesAnim { ANIM_ARMORIN, ANIM_ARMOROUT, ANIM_SKININ, ANIM_SKINTAKE, ANIM_SKINSELL};
    string _animationToPlay;

    /// <summary>
    /// Looked up by casting a StatesAnim value to int.
    /// </summary>
    private string[] _animations = { "PopUpBoxArmor", "PopUpBoxArmorOut", "PopUpBoxSkinIn", "PopUpBoxSkinSell", "PopUpBoxSkinEquip" };
    /// <summary>
    /// Slot 0 is used for armour rewards, slot 1 for skins.
    /// </summary>
    public AudioClip[] sounds = new AudioClip[2];

    public void SetPopUpInformation(SkinsManager.ElementDefinition reward)
    {
        if (reward.type == SkinsManager.ElementType.ARMOR)
        {
            // The sound is only set when an FXSoundPlayer is attached.
            if (GetComponent<FXSoundPlayer>())
                GetComponent<FXSoundPlayer>().soundClip = sounds[0];
            SetAnimationToPlay(_animations[(int)StatesAnim.ANIM_ARMORIN]);
            textValue.text = "-";
            rewardImage.sprite = armorCard;
            // Armour shows no price and hides the sell and take buttons.
            ButtonsActivator(false);

        }
        else
        {
            textValue.text = reward.price.ToString();
            rewardImage.sprite = skinCard;
            if (GetComponent<FXSoundPlayer>())
                GetComponent<FXSoundPlayer>().soundClip = sounds[1];
            SetAnimationToPlay(_animations[(int)StatesAnim.ANIM_SKININ]);
            ButtonsActivator(true);
        }
    }

    public void SetPopUpInformation(int _quantity)
    {
        textValue.text = _quantity.ToString();
        ButtonsActivator(false);

        rewardImage.sprite = moneyCard;
    }

    private void ButtonsActivator(bool _active)
    {
        takeButton.gameObject.SetActive(_active);
        sellButton.gameObject.SetActive(_active);
    }

    public void Close()
    {
        if (opened)
        {
            opened = false;
            gameObject.SetActive(false);
        }
    }

    public void ClosePopUpAnim()
    {
        if (opened)
        {
            opened = false;
            gameObject.SetActive(false);
        }
    }

    public override void Open(bool _forceRefresh = false)
    {
        if (!opened && _animationToPlay != null)
        {
            panelGift.SetActive(false);
            opened = true;
            gameObject.SetActive(true);
            GetComponent<Animator>().Play(_animationToPlay);
            // Cleared after playing, so each pending animation plays on one Open only.
            _animationToPlay = null;
        }
    }

    public Sprite ShowArmorImage()
    {
        int rank = Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
        Sprite sprite = null;
        for (int i = 0; i < armorSprites.Count; i++)
        {
            // Picks the sprite whose index fits the rank. With a range of 5, rank 10 matches i = 1
            // and returns the second sprite, while rank 7 matches none and returns null.
            if ((rank == (i + 1) * BoxReward.instance.rewardBoxConfig.levelsRangeForArmorReward) && (rank % BoxReward.instance.rewardBoxConfig.levelsRangeForArmorReward) == 0)
            {
                sprite = armorSprites[i];
            }
        }
        return sprite;
    }

    public void CloseArmorPopUp()
    {
        // Plays the exit state only; opened and the active state are left for Close or
        // ClosePopUpAnim.
        GetComponent<Animator>().Play(_animations[(int)StatesAnim.ANIM_ARMOROUT]);
    }

    public void SetAnimationToPlay(string _animName)
    {
        _animationToPlay = _animName;
    }

    public void PlayAnimation(string anim)
    {
        GetComponent<Animator>().Play(anim);
    }
}
