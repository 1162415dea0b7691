/*
 * 3D reward popup built on GameOverPanel's opened flag: Open hides the gift panel and shows this
 * one, and Close clears the pending skin and brings the gift panel back. ReciveReward credits the
 * bank and fills in the texts, then the sell and take buttons settle the reward and close. Button
 * handlers are bound only while the object is enabled.
 */
using UnityEngine;

public class PopUpInfo : GameOverPanel
{

    public MeshRenderer imageReward;	//para ser usado con un meshrenderer en un popUp 3D
    public SpriteRenderer imageRewardSprite;//pára ser usado con un sprite renderer en un Popup 2D

    public Texture2D imageCoin;		//recompensa por defecto
    public Texture2D imageNotFound;	//en caso de no haber recompensa
    public Texture2D imageBravoCoins;

    public TextMesh textInfo;
    public TextMesh textValue;

    public SpriteBorderButton sellButton;
    public SpriteBorderButton takeButton;

    public GameOverGifts panelGift;

    protected int value;
    protected SkinsManager.ElementDefinition skinRobot;

    private void OnEnable()
    {
        sellButton.onTouch += SellHandler;
        takeButton.onTouch += TakeHandler;
    }

    private void OnDisable()
    {
        sellButton.onTouch -= SellHandler;
        takeButton.onTouch -= TakeHandler;
    }

    public override void Open(bool _forceRefresh = false)
    {
        // The opened guard makes repeated Open or Close calls do nothing.
        if (!opened)
        {
            panelGift.Close();
            opened = true;
            gameObject.SetActive(true);
        }

    }

    public void Close()
    {
        if (opened)
        {
            // Cleared so a later Take on a coin reward cannot equip an earlier skin.
            SetSkinRobot(null);
            opened = false;
            gameObject.SetActive(false);
            panelGift.Open();
        }

    }

    public void ReciveReward(Sprite _texture, string _textInfo, int _value, RewardType type)
    {
        // Only MONEY (hard coins) and NONE (soft coins) credit anything; other reward types just
        // update the display.
        switch (type)
        {
            case RewardType.MONEY:
                Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Hard, _value);
                break;
            case RewardType.NONE:
                Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, _value);
                break;
        }
        // Kept for SellHandler, which credits this amount as soft coins.
        value = _value;
        SetTexture(_texture);
        SetTextInfo(_textInfo);
        SetValue(_value);
    }

    public void SetSkinRobot(SkinsManager.ElementDefinition _skinRobot)
    {
        skinRobot = _skinRobot;
    }

    protected void SetTexture(Sprite _texture)
    {
        imageRewardSprite.sprite = _texture;
    }

    protected void SetTextInfo(string _textInfo)
    {
        textInfo.text = _textInfo;
    }

    protected void SetValue(int _value)
    {
        textValue.text = _value.ToString();
    }

    private void SellHandler(InputManager.TouchCollision _collisionInfo)
    {
        Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, value);
        Close();
    }

    private void TakeHandler(InputManager.TouchCollision _collisionInfo)
    {
        // With no skin set, Take just closes.
        if (skinRobot != null)
        {
            Blackboard.Instance.saveData.equipedSkin = skinRobot;
        }
        Close();
    }
}
