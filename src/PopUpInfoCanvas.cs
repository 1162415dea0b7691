/*
 * Canvas reward popup. Open turns on the render camera, hides the gift panel and switches the
 * parent canvas to overlay; Close reverses all three. The ReciveReward overloads credit the bank
 * and store the value and texts. The sell and take handlers then pay out or charge and close,
 * sending analytics only when a skin name was recorded.
 */
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;

public class PopUpInfoCanvas : GameOverPanel
{
    public Image imageReward;   //Se trata de un componente imagen en el canvas
	public SpriteRenderer imageRewardSprite;//para se usado con un sprite renderer en un popUp 2D usado en el robonado combat

    public Sprite imageCoin;        //recompensa por defecto
    public Sprite imageNotFound;    //en caso de no haber recompensa
    public Sprite imageBravoCoins;

    public Text textValue;
    public Text textValueShell;

    public GameObject sellButton;
    public GameObject panelGift;

    public PointConverter animationMoney;
    public GameObject cameraRender;

    public PopUpController store;

   

    protected float value;
    protected SkinsManager.ElementDefinition skinRobot;
    /// <summary>
    /// The text "null" marks that no skin name was received. Only the sprite overload of
    /// ReciveReward sets it, and Close does not reset it.
    /// </summary>
    private string nameSkin = "null";

    public override void Open(bool _forceRefresh = false)
    {
        if (!opened)
        {
            cameraRender.SetActive(true);
            panelGift.SetActive(false);
            opened = true;
            gameObject.SetActive(true);
            GetComponentInParent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        }
    }

	public void Close()
	{
		if (opened) 
		{
            cameraRender.SetActive(false);
            SetSkinRobot (null);
			opened = false;
			gameObject.SetActive (false);
            panelGift.SetActive(true);
		}
        // Runs even when already closed, so the canvas is always left in camera mode.
        GetComponentInParent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
    }

	public void ReciveReward(Sprite _texture, string _textInfo, int _value, RewardType type)
	{
        switch (type)
        {
            case RewardType.MONEY:
                Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Hard, _value);
                // Only MONEY and NONE credit the bank; other types only set the value and texts.
                break;
            case RewardType.NONE:
                Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, _value);
                break;
        }
        value = _value;
		SetTexture (_texture);
		SetTextInfo (_textInfo);
        nameSkin = _textInfo;
		SetValue (_value);
	}

    public void ReciveReward(string _textInfo, int _value, RewardType type)
    {
        switch (type)
        {
            case RewardType.MONEY:
                Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Hard, _value);
                break;
            case RewardType.NONE:
                Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, _value);
                break;
        }
        value = _value;
        SetTextInfo(_textInfo);
        SetValue(_value);
    }

    public void ReciveRewardPowerUp(Sprite _texture, string _textInfo, float _value, string key)
    {
        // Adds seconds to a per-key bank: a key holding 5 with _value 2.5 becomes 7.5, shown as
        // "+2.5 s.".
        if (!Blackboard.Instance.saveData.extraPowerUp.ContainsKey(key))
            Blackboard.Instance.saveData.extraPowerUp.Add(key, _value);
        else
            Blackboard.Instance.saveData.extraPowerUp[key] += _value;
        value = _value;
        SetTexture(_texture);
        SetTextInfo(_textInfo);
        textValue.text = "+" + _value.ToString() + " s.";
    }

	public void SetSkinRobot(SkinsManager.ElementDefinition _skinRobot)
	{
		skinRobot = _skinRobot;
	}

	protected void SetTexture(Sprite _texture)
	{
        imageReward.sprite = _texture;	
	}

	protected void SetTextInfo(string _textInfo)
	{
	}

	protected void SetValue(int _value)
	{
		textValue.text = _value.ToString ();
        // Shows half the value with integer division, e.g. 7 shows 3, matching what TakeHandler
        // charges.
        textValueShell.text = (_value / 2).ToString();
    }

	public void SellHandler()
	{
		// The value is truncated to int before crediting soft coins.
		Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, (int)value);
        if(nameSkin!="null")
        {
            // Logs the coins as a source gained from a Skin item named after the reward.
            GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "Coin", value, "Skin", nameSkin);
            GameAnalytics.NewDesignEvent("Gacha:Skin:" + nameSkin + ":"+SkinsManager.Instance.CurrentSkin.name+":" + value);
        }
        Close();	
	}

	public void TakeHandler()
	{
        if (skinRobot != null)
		{
            // Taking costs half the value: a value of 301 needs at least 150 battery cells, which
            // are then deducted. With fewer cells the store opens and the popup stays up. With no
            // skin set, nothing happens.
            if (Blackboard.Instance.saveData.batteryCells >= (int)value /2)
            {
                Blackboard.Instance.saveData.equipedSkin = skinRobot;
                if (nameSkin != "null")
                {
                    GameAnalytics.NewDesignEvent("Gacha:Skin:" + nameSkin + ":" + SkinsManager.Instance.CurrentSkin.name + ":"+(-1));
                }
                Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, -((int)value / 2));
                GameHudCanvas.Instance.HandleRefreshLess();
                Close();

            }
            else
            {
                store.Open();                
            }
		}		
	}
}
