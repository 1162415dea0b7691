/*
 * Drives the in-game HUD. Awake finds the robot tagged "Player"; Initialize then sets up the
 * charge indicators, the life bar and the shield button from the robot's specs and runs a staged
 * appear animation. Each unpaused frame, Update sizes and tints the life bar from the player's
 * life percentage. Damage and overdrive calls tween the DamageEffect and DamageEffectScreenFlash
 * properties, whose setters recolor HUD sprites and the flash renderer; completion handlers
 * restore the stored colors and positions. On the revive popup, the first use requests a rewarded
 * video, and the ad callbacks unsubscribe themselves on any outcome; later uses spend banked
 * coins.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GameAnalyticsSDK;
using FyberPlugin;

public class GameHudCanvas : MonoBehaviour {
	public HUDPlayerGamePlay hudGamePlay;
	public MoneyPauseGamePlay hudMoneyPause; 

	public GameObject contain;
	public GameObject loadingVideoPupUp;
	public Transform hudParent;
	public GameObject gameOver;
	public PopUpController preGameOver;
    public PopUpController preGameOverOnline;
    public PopUpController store;
    public Text coins;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it refers to the most recently awoken canvas and
	/// is null after that one is destroyed.
	/// </summary>
	public static GameHudCanvas Instance { get; protected set; }

	public RotatoryElement robotRenderPanel;

	public BravoText overdriveSeconds;
	public GameObject consumablePropertiesParent;
	public SpriteButton shield;
	public SpriteBorderButton pauseButton;

	public PanelPauseCanvas popUpPause;

	public Transform upperBar;
	public Transform lowerBar;

	public HudFillableElements armorCharges;
	public HudFillableElements shieldCharges;
	public HudFillableElements shootsCharges;

	public exSpriteBorder lifeBar;
	public Transform[] elementsToMoveWithBanner;
	public float quantityToMoveIfNoBanner;

	public Transform[] animatedTexts;

	public exSprite[] affectOnDamage;
	public Gradient damageGradient;
	public Renderer damageFlash;


	public FacebookScores facebookScores;
	public Color metersColor;
	public GameObject pasiveLeftArrow;
	public GameObject pasiveRightArrow;
	public GameObject pasiveUpArrow;
	public GameObject pasiveDownArrow;

	/// <summary>
	/// Cached in Awake from the "Player"-tagged object; Initialize, Update and AppearAnimation all
	/// read the robot's specs through it.
	/// </summary>
	private RunbotPlayer runbotPlayer;
	private LifeModule playerLifeModule = null;
	/// <summary>
	/// World positions saved in Awake, before any intro tween moves the bars, so
	/// DisableIntroModeCompleted can put them back.
	/// </summary>
	private Vector3 upperBarOriginalPosition;
	private Vector3 lowerBarOriginalPosition;
	private float originalLifeBarHeight;

	/// <summary>
	/// Update only writes the life bar height after AppearAnimation sets this, so it doesn't
	/// overwrite the BarHeight grow tween during the appear sequence.
	/// </summary>
	private bool appearAnimationEnded = false;

	public Color damageFlashColor;
	public Color damageShieldFlashColor;

    //multiplier
    public EasyFontTextMesh multiplierText;
    public Renderer multiplierFillBarRenderer;

	float timeBetweenRandoms = 0;
	Color[] originalColors;
	Vector3[] originalPositions;

	/// <summary>
	/// Null while no effect is running; DoDamageEffect starts a new tween only when its reference
	/// is null, and each completion handler sets it back to null.
	/// </summary>
	Tween damageEffectTween = null;
	Tween damageFlashTween = null;

	float barHeight = 0;
	float damageEffect;

	float damageFlashEffect;

	/// <summary>
	/// Chooses between the normal and shield flash colors in the DamageEffectScreenFlash setter;
	/// DoDamageEffect sets it before starting the flash.
	/// </summary>
	bool shieldDamage;

	private GameObject currentPopUp;

	/// <summary>
	/// Tweened by name ("BarHeight") through Go's floatProp, so the setter is what actually resizes
	/// the life bar on each tween step.
	/// </summary>
	public float BarHeight
	{
		get { return barHeight;}
		set {
			barHeight = value;
			lifeBar.height = value;
		}
	}

	/// <summary>
	/// Tweened from 0 to 0.5 by DoDamageEffect, so only the first half of damageGradient is used;
	/// every set draws a new random noise in 0.3..1, which makes the sprites flicker on each tween
	/// step.
	/// </summary>
	public float DamageEffect {
		get { return damageEffect; }
		set {
			damageEffect = value;
			foreach (exSprite item in affectOnDamage)
			{
				ApplyHudColorAndNoise(item, damageGradient.Evaluate(value), UnityEngine.Random.Range(0.3f, 1f));
			}
		}
	}
	/// <summary>
	/// The value becomes the flash color's alpha, so the 1→0 tween in DoDamageEffect fades the
	/// flash out; the shield color is used when the last hit was shielded.
	/// </summary>
	public float DamageEffectScreenFlash {
		get { return damageFlashEffect; }
		set {
			damageFlashEffect = value;
			Color tempColor = damageFlashColor;
			if(shieldDamage){
				tempColor = damageShieldFlashColor;
			}
			tempColor.a = value;
			damageFlash.material.color = tempColor;
		}
	}	

	private void OnDestroy()
	{
		Instance = null;
	}

	/// <summary>
	/// Needs a GameObject tagged "Player" carrying RunbotPlayer and LifeModule, since every later
	/// method uses the cached references.
	/// </summary>
	void Awake ()
	{
		Instance = this;

		upperBarOriginalPosition = upperBar.position;
		lowerBarOriginalPosition = lowerBar.position;
		originalLifeBarHeight = lifeBar.height;

		
		runbotPlayer = GameObject.FindGameObjectWithTag("Player").GetComponent<RunbotPlayer>();

		playerLifeModule = runbotPlayer.GetComponent<LifeModule>();

		damageFlash.enabled = false;

		// With a scene transition object present, the HUD content is revealed only when
		// SceneLoader raises OnSceneLoaded; otherwise it is revealed at once.
		RunbotSceneTransition runbotTransition = FindObjectOfType<RunbotSceneTransition>();
		if(runbotTransition != null){
			SceneLoader.OnSceneLoaded += HandleOnSceneLoaded;
		}
		else{
			HandleOnSceneLoaded();
		}
	}

	void HandleOnSceneLoaded()
	{
		// Removing the handler makes it run once per subscription; in the direct call from Awake,
		// removing a handler that was never added does nothing.
		SceneLoader.OnSceneLoaded -= HandleOnSceneLoaded;

		contain.SetActive(true);
	}

	/// <summary>
	/// Must follow Awake. The colors and local positions captured here are what
	/// DoDamageEffectCompleted restores, so a damage effect needs this to have run first.
	/// </summary>
	public void Initialize()
	{
		ToggleHud(true);
		MoveHudBasedOnBanner();

		originalColors = new Color[affectOnDamage.Length];
		for (int i = 0; i < affectOnDamage.Length; i++)
		{
			originalColors[i] = affectOnDamage[i].color;
		}

		originalPositions = new Vector3[affectOnDamage.Length];
		for (int i = 0; i < affectOnDamage.Length; i++)
		{
			originalPositions[i] = affectOnDamage[i].transform.localPosition;
		}

		// The whole charge panel is hidden when the robot has no auto charges of any kind;
		// AppearAnimation checks activeSelf and then leaves it hidden.
		if(runbotPlayer.robotSpecs.maxAutoArmorCharges == 0 && runbotPlayer.robotSpecs.maxAutoShieldCharges == 0 && runbotPlayer.robotSpecs.maxAutoShootCharges == 0){
			consumablePropertiesParent.SetActive(false);
		}

		if(runbotPlayer.robotSpecs.maxAutoArmorCharges > 0){
			armorCharges.Initialize(runbotPlayer.robotSpecs.maxAutoArmorCharges, runbotPlayer.robotSpecs.currentAutoArmorCharges);
		}
		else{
			armorCharges.gameObject.SetActive(false);
		}

		if(runbotPlayer.robotSpecs.maxAutoShieldCharges > 0){
			shieldCharges.Initialize(runbotPlayer.robotSpecs.maxAutoShieldCharges, runbotPlayer.robotSpecs.currentAutoShieldCharges);
		}
		else{
			shieldCharges.gameObject.SetActive(false);
		}


		if(runbotPlayer.robotSpecs.maxAutoShootCharges > 0){
			shootsCharges.Initialize(runbotPlayer.robotSpecs.maxAutoShootCharges, runbotPlayer.robotSpecs.currentAutoShootCharges);
		}
		else{
			shootsCharges.gameObject.SetActive(false);
		}

		// The shield button is hidden when both cooldown and active time are zero or less;
		// AppearAnimation repeats this check because it toggles the button itself.
		if(runbotPlayer.robotSpecs.shieldCooldown <= 0 && runbotPlayer.robotSpecs.shieldActiveTime <= 0){
			shield.gameObject.SetActive (false);
		}

		if(Blackboard.Instance.showTutorial){
			pauseButton.gameObject.SetActive(false);
			shield.gameObject.SetActive(false);
		}

		StartCoroutine(AppearAnimation());
	}

    /// <summary>
    /// Each subscription here is removed in OnDisable. The counter starts as this run's relative
    /// power items plus the banked battery cells.
    /// </summary>
    void OnEnable()
    {
        Blackboard.Instance.saveData.onBatteryBankChangedEvent += OnBatteriesChangedCanvas;
        pauseButton.onTouch += OnPauseButton;
        shield.onTouchUp += HandleShieldonTouchUp;
        coins.text = (GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative) + Blackboard.Instance.saveData.batteryCells).ToString();
        
    }

    private void OnDisable()
    {
        Blackboard.Instance.saveData.onBatteryBankChangedEvent -= OnBatteriesChangedCanvas;
        pauseButton.onTouch -= OnPauseButton;
        shield.onTouchUp -= HandleShieldonTouchUp;
    }

    public void OnPauseButton(InputManager.TouchCollision _collisionInfo)
	{
		PauseAction ();
	}

	/// <summary>
	/// Toggles the pause popup on whether its GameObject is active; the analytics event is logged
	/// only when it opens.
	/// </summary>
	public void PauseAction()
	{
		runbotPlayer.skipShootAction = true;

		if(!popUpPause.gameObject.activeSelf)
		{
			popUpPause.Open();
			GameAnalytics.NewDesignEvent ("Game:Pause");

		}
		else
		{
			popUpPause.Close();
		}
	}

	void Update()
	{
		// Hides the coin counter's parent whenever the player isn't dead; nothing in this class
		// shows it again.
		if(GameMode.Instance.runbotPlayer.currentState != RunbotPlayer.CHARACTER_STATES.Dead && coins.isActiveAndEnabled)
		{
			coins.transform.parent.gameObject.SetActive(false);
		}

		if(GameMode.Instance.IsPaused)
			return;

		// Example: a life percentage of 0.5 with an original bar height of 200 gives a height of
		// 100.
		float playerLifePercentage = playerLifeModule.GetPercentage();

		if(appearAnimationEnded)
			lifeBar.height = originalLifeBarHeight * playerLifePercentage;

		Color barColor = runbotPlayer.GetLifeColor(playerLifePercentage);
		// Forces full opacity, whatever alpha the robot's life color carries.
		barColor = new Color(barColor.r,barColor.g,barColor.b,1f);
			lifeBar.color = barColor;

		if(Time.timeSinceLevelLoad < 2f)
		{
			if(timeBetweenRandoms >= 0.07f)
				timeBetweenRandoms = 0f;

				timeBetweenRandoms += Time.deltaTime;
		}

		if(Input.GetKeyDown(KeyCode.Space))
		{
			runbotPlayer.Kill(this.gameObject);
		}
	}

    /// <summary>
    /// Holds the quantity from the latest bank change event; the delayed counter methods below read
    /// it rather than an argument.
    /// </summary>
    int lastBankChange = 0;
    private void OnBatteriesChangedCanvas(int _currentAmount, int _quantity)
    {
        lastBankChange = _quantity;
    }

    /// <summary>
    /// Adds lastBankChange / frac (integer division) to the number on screen. For example, 100 with
    /// frac 4 adds 25 per call. If the text doesn't parse, TryParse yields 0 and counting starts
    /// from zero.
    /// </summary>
    public void HandlerOnBatteryBankChangedEventDelay(int frac)
	{
        int current;
        int.TryParse(coins.text, out current);
        coins.text = (current + lastBankChange / frac).ToString();
        coins.color = Color.green;
    }

    public void HandleRefreshLess()
    {
        StartCoroutine(RefreshLess(lastBankChange));
    }

    /// <summary>
    /// Divides _quantity by 50 as integers before converting it, so -120 gives a step of -2 and the
    /// 50 steps move the number only -100; CalculateResult then writes the exact total.
    /// </summary>
    IEnumerator RefreshLess(int _quantity)
    {
        float step = _quantity / 50;
        coins.color = Color.red;
        for (int i = 0; i < 50; i++)
        {
            int current;
            int.TryParse(coins.text, out current);
            coins.text = (current + step).ToString();
            yield return new WaitForSeconds(0.01f);
        }
        CalculateResult();
    }

    /// <summary>
    /// Rebuilds the counter from its sources instead of from the text, which clears any drift left
    /// by the stepped animations.
    /// </summary>
    public void CalculateResult()
    {
        coins.text = (GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative) + Blackboard.Instance.saveData.batteryCells).ToString();
        coins.color = Color.white; 
    }
    /// <summary>
    /// Enabling is refused once the game is over, while disabling still works. The first call ever
    /// also queues DelayedHudDisable, which turns both HUD parts off at the end of that frame, so
    /// the enable from Initialize lasts only until then.
    /// </summary>
    public void ToggleHud(bool _enable)
	{
		if(_enable && GameMode.Instance.gameState == GameMode.GAME_STATE.GAME_OVER) return;

        hudGamePlay.gameObject.SetActive(_enable);
        hudMoneyPause.gameObject.SetActive(_enable);

		if(GameMode.Instance.gameState == GameMode.GAME_STATE.GAME_OVER)
		{
			robotRenderPanel.activateRotation = true;
		}

        if(toggleHudFirstTime)
        {
            StartCoroutine(DelayedHudDisable());
            toggleHudFirstTime = false;
        }

	}
    /// <summary>
    /// Makes sure the end-of-frame disable is queued only once for the life of this component.
    /// </summary>
    private bool toggleHudFirstTime = true;

    IEnumerator DelayedHudDisable() {
        yield return new WaitForEndOfFrame();
        hudGamePlay.gameObject.SetActive(false);
        hudMoneyPause.gameObject.SetActive(false);
    }

	public void OpenGameOverOnline()
	{
		this.preGameOverOnline.Open ();
	}

	public void OpenGameOverOffline()
	{
		this.preGameOver.Open ();
	}

	/// <summary>
	/// Go.from slides the bars in from 100 units outside their current spot; Go.to slides them out
	/// by 100. Only the upper bar's exit tween has a completion handler, and that handler hides and
	/// resets both bars.
	/// </summary>
	public void ToggleIntroMode(bool _enable)
	{
		ToggleHud(!_enable);
		if(_enable){
			upperBar.gameObject.SetActive(true);
			lowerBar.gameObject.SetActive(true);

			Go.from(upperBar, 0.5f, new TweenConfig().localPosition (upperBar.localPosition + (Vector3.up * 100)));
			Go.from(lowerBar, 0.5f, new TweenConfig().localPosition (lowerBar.localPosition + (Vector3.down * 100)));
		}
		else{
			Go.to(upperBar, 0.5f, new TweenConfig().localPosition (upperBar.localPosition + (Vector3.up * 100)).onComplete(DisableIntroModeCompleted));
			Go.to(lowerBar, 0.5f, new TweenConfig().localPosition (lowerBar.localPosition + (Vector3.down * 100)));
		}
	}

	public void Revive()
	{
		ToggleHud(true);
		StartCoroutine(AppearAnimation());
	}

	/// <summary>
	/// Resetting to the Awake positions lets the next intro slide start from the original place and
	/// not from the offset the exit tween left.
	/// </summary>
	private void DisableIntroModeCompleted(AbstractTween _tween)
	{
		upperBar.gameObject.SetActive(false);
		lowerBar.gameObject.SetActive(false);

		upperBar.position = upperBarOriginalPosition;
		lowerBar.position = lowerBarOriginalPosition;
	}

	/// <summary>
	/// Outside the banner case, each element is moved so the bottom of its BoxCollider rests on the
	/// camera's bottom edge. For example, a bottom edge at y -5 and a collider height of 2 place
	/// the element at -4. This needs a Camera on this object and a BoxCollider on each element.
	/// </summary>
	private void MoveHudBasedOnBanner()
	{
		if(Blackboard.Instance.adsEnabled && Blackboard.Instance.enableBanner && !Application.isEditor )
		{
			foreach (var item in elementsToMoveWithBanner)
			{
			}
		}
		else
		{
			Vector3 botomLeftPos = GetComponent<Camera>().ScreenToWorldPoint(new Vector3(0,0,0));

			foreach (var item in elementsToMoveWithBanner)
			{
				float sizeY = item.GetComponent<BoxCollider>().bounds.size.y / 2;
				item.position = new Vector3(item.position.x, botomLeftPos.y + sizeY, item.position.z);
			}
		}
	}

	public void RefreshHudPositionBsedOnAds()
	{
		foreach (var item in elementsToMoveWithBanner)
		{
		}
	}

	public void SetDistance(float _distance)
	{
		_distance = Mathf.Max(0, _distance);

		string tempString = _distance.ToString();
		int index = tempString.IndexOf('.');

		if(index != -1)
			tempString = tempString.Substring(0, index);
	}

	public void SetPowerItems(int _quantity)
	{
	}

    /// <summary>
    /// Scales the text up to 1.45× and back (ping-pong, two iterations of 0.125 s). The shader's
    /// _AlphaCut gets 1 minus progress, so a progress of 0.25 sets 0.75. A multiplier of 2 shows
    /// "X2".
    /// </summary>
    public void SetScoreMultiplier(float _currentMultiplier, float _progressToNext)
    {
        TweenConfig config = new TweenConfig().scale(multiplierText.transform.localScale * 1.45f);
        config.loopType = LoopType.PingPong;
        config.setIterations(2);

        Go.to(multiplierText.transform, 0.125f, config);
        multiplierText.Text = string.Format("X{0}", _currentMultiplier);
        multiplierFillBarRenderer.material.SetFloat("_AlphaCut", 1f - _progressToNext);
    }

	/// <summary>
	/// Keeps one digit after the point, so 3.4567 shows "3.4s"; a value printed with no '.' is
	/// shown whole, for example "3s". Every call also triggers the damage effect.
	/// </summary>
	public void SetOverdriveTime(float _time)
	{
		overdriveSeconds.gameObject.SetActive(true);
		overdriveSeconds.SetColor(Color.red);
		string tempString = _time.ToString();
		int index = tempString.IndexOf('.');

		if(index != -1)
			tempString = tempString.Substring(0, index+2);
		overdriveSeconds.SetText(tempString+"s");

		DoDamageEffect();
	}

	public void DisableOverdrive()
	{
		overdriveSeconds.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Starts the button's cooldown display using the robot's shieldCooldown right after the shield
	/// is switched.
	/// </summary>
	private void HandleShieldonTouchUp(InputManager.TouchCollision _collisionInfo)
	{
		runbotPlayer.skipShootAction = true;
		runbotPlayer.EnableShield(false);

		shield.GetComponent<HudShield>().DisableShieldButton(runbotPlayer.robotSpecs.shieldCooldown);
	}

    /// <summary>
    /// False until WatchVideo first runs; after that, every WatchVideo call takes the coin-spending
    /// branch.
    /// </summary>
    bool spend = false;
    /// <summary>
    /// Read-only view of spend; assigning to it has no effect.
    /// </summary>
    public bool spendForRevive
    {
        get { return spend; }
        private set { }
    }
    /// <summary>
    /// On the first call it subscribes the five ad callbacks, requests a rewarded video, closes the
    /// popup and keeps it in currentPopUp so a failed or aborted video can reopen it. On later
    /// calls it spends 1000 battery cells to revive, or opens the store when fewer than 1000 are
    /// banked.
    /// </summary>
    public void WatchVideo(GameObject popUp)
    {
        ReviveReward reward = null;
        // The reward is looked up among the popup parent's children; when one is found, its image
        // and label are shown before either branch runs.
        if (popUp.transform.parent.GetComponentInChildren<ReviveReward>())
        {
            reward = popUp.transform.parent.GetComponentInChildren<ReviveReward>();
            reward.GetComponent<Image>().enabled = true;
            reward.GetComponentInChildren<Text>().enabled = true;
        }
        
        if (!spend)
        {
            FyberCallback.AdFinished += OnVideoFinished;
            FyberCallback.AdNotAvailable += OnVideoNotAvariable;
            FyberCallback.NativeError += OnVideoNotAvariable;
            FyberCallback.RequestFail += OnVideoNotAvariable;
            FyberCallback.VirtualCurrencyError += OnVideoNotAvariable;
            FyberManager.Instance.RewardedVideoRequest();
            spend = true;
            foreach (Text text in popUp.GetComponentsInChildren<Text>())
            {
                if (text.gameObject.name == "WatchVideo")
                {
                    text.text = "1000 COINS";
                    if (reward != null)
                        reward.SetReviveReward();
                }
            }
            popUp.transform.parent.GetComponent<PopUpController>().Close();
            currentPopUp = popUp;
            loadingVideoPupUp.SetActive(true);
        }
        else
        {
            foreach (Text text in popUp.GetComponentsInChildren<Text>())
            {
                if (text.gameObject.name == "WatchVideo")
                {
                    text.text = "1000 COINS";

                }
            }
            if(Blackboard.Instance.saveData.batteryCells >= 1000)
            {
                Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, -1000);
                popUp.transform.parent.GetComponent<PopUpController>().Close();
                if (reward != null)
                {
                    reward.AddPowerUpToList();
                    reward.SetReviveReward();
                }
                GameMode.Instance.Revive();
                GameAnalytics.NewDesignEvent("Game:Try:Spend");
            }
            else
            {
                store.Open();
            }
        }
        
    }
    
    /// <summary>
    /// Being generic over the argument type lets this one method be attached to callbacks with
    /// different argument types. It hides the loading popup, reopens the remembered popup, and
    /// removes all five subscriptions.
    /// </summary>
    private void OnVideoNotAvariable<T>(T adFormat)
    {
        loadingVideoPupUp.SetActive(false);
        if (currentPopUp != null)
        {
            currentPopUp.transform.parent.GetComponent<PopUpController>().Open();
            currentPopUp.SetActive(true);

        }
        FyberCallback.AdFinished -= OnVideoFinished;
        FyberCallback.AdNotAvailable -= OnVideoNotAvariable;
        FyberCallback.NativeError -= OnVideoNotAvariable;
        FyberCallback.RequestFail -= OnVideoNotAvariable;
        FyberCallback.VirtualCurrencyError -= OnVideoNotAvariable;
    }
    /// <summary>
    /// Revives only on the "CLOSE_FINISHED" message and reopens the popup on "CLOSE_ABORTED". Any
    /// other format or message only hides the loading popup. All five handlers are removed in every
    /// case, so they don't pile up across requests.
    /// </summary>
    private void OnVideoFinished(AdResult result)
    {
        loadingVideoPupUp.SetActive(false);
        switch (result.AdFormat)
        {
            case AdFormat.REWARDED_VIDEO:
                Debug.Log("video closed with result: " + result.Status + "and message: " + result.Message);
                if (result.Message == "CLOSE_FINISHED")
                {
                    GameMode.Instance.Revive();
                    GameAnalytics.NewDesignEvent("Game:Try:Video");
                    BravoMissionManager.Instance.IncreaseValue("REVIVE", 1f);
                    BravoMissionManager.Instance.IncreaseValue("REVIVE_IN_A_PLAY", 1f);
                }
                if (result.Message == "CLOSE_ABORTED")
                {
                    if (currentPopUp != null)
                    {
                        currentPopUp.transform.parent.GetComponent<PopUpController>().Open();
                        currentPopUp.SetActive(true);
                    }
                }
                break;
        }
        FyberCallback.AdFinished -= OnVideoFinished;
        FyberCallback.AdNotAvailable -= OnVideoNotAvariable;
        FyberCallback.NativeError -= OnVideoNotAvariable;
        FyberCallback.RequestFail -= OnVideoNotAvariable;
        FyberCallback.VirtualCurrencyError -= OnVideoNotAvariable;
    }

    /// <summary>
    /// Logs this run's total coins as a resource source, plus a design event whose name joins the
    /// distance, the coin total and the minutes since timeStart.
    /// </summary>
    public void OnCloseAnalytics()
    {
        GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "Coin",
        GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Total), "Play", "end");

        GameAnalytics.NewDesignEvent("Game:Lose:Finish:" + GameMode.Instance.GetDistance() + ":" + GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Total) + ":" + (System.DateTime.Now - GameMode.Instance.timeStart).TotalMinutes);
    }
	
	public void TogglePasiveLeft(bool _enable)
	{
		pasiveLeftArrow.SetActive(_enable);
	}

	public void TogglePasiveRight(bool _enable)
	{
		pasiveRightArrow.SetActive(_enable);
	}

	public void TogglePasiveUp(bool _enable)
	{
		pasiveUpArrow.SetActive(_enable);
	}

	public void TogglePasiveDown(bool _enable)
	{
		pasiveDownArrow.SetActive(_enable);
	}

	/// <summary>
	/// Hides all four passive arrows at once; the four toggle methods above each set one arrow.
	/// </summary>
	public void DisableAllPasiveArrows()
	{
		pasiveLeftArrow.gameObject.SetActive(false);
		pasiveRightArrow.gameObject.SetActive(false);
		pasiveUpArrow.gameObject.SetActive(false);
		pasiveDownArrow.gameObject.SetActive(false);
	}

	/// <summary>
	/// The sequence hides the shield, the texts and the charge sprites, and zeroes the life bar. It
	/// slides the HUD base in from 600 units left, then the charge panel from 2000 right with its
	/// charges appearing one by one. It slides the shield in from 600 right unless the tutorial is
	/// on and grows the life bar. After 0.3 s it hands the bar to Update and pops in the texts 0.2
	/// s apart. Revive runs it again.
	/// </summary>
	public IEnumerator AppearAnimation()
	{
		Transform hudBase = consumablePropertiesParent.transform.parent;
		bool animateChargesZone = false;

		shield.gameObject.SetActive(false);

		foreach (Transform animatedText in animatedTexts)
		{
			animatedText.gameObject.SetActive(false);
		}

		foreach (var border in armorCharges.charges)
		{
			border.gameObject.SetActive(false);
		}

		// Each charges array must hold at least the robot's maximum for its kind, since these
		// loops index it up to that count.
		for (int i = 0; i < runbotPlayer.robotSpecs.maxAutoArmorCharges; i++)
		{
			armorCharges.charges[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < runbotPlayer.robotSpecs.maxAutoShieldCharges; i++)
		{
			shieldCharges.charges[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < runbotPlayer.robotSpecs.maxAutoShootCharges; i++)
		{
			shootsCharges.charges[i].gameObject.SetActive(false);
		}

		lifeBar.height = 0;
		// Keeps the panel's visibility from Initialize: a panel hidden there stays hidden, and a
		// visible one is hidden only for the slide-in delay.
		if(consumablePropertiesParent.activeSelf){
			consumablePropertiesParent.SetActive(false);
			animateChargesZone = true;
		}
		Go.from(hudBase, 0.6f, new TweenConfig().localPosition (hudBase.localPosition + (Vector3.left * 600)).setEaseType(EaseType.ExpoOut));
		if(animateChargesZone){
			yield return new WaitForSeconds(0.5f);

			consumablePropertiesParent.SetActive(true);
			Go.from(consumablePropertiesParent.transform, 0.6f, new TweenConfig().localPosition (consumablePropertiesParent.transform.localPosition + (Vector3.right * 2000)).setEaseType(EaseType.ExpoOut));
			
			yield return new WaitForSeconds(0.4f);
			StartCoroutine(AnimateCharges(armorCharges.charges));
			StartCoroutine(AnimateCharges(shieldCharges.charges));
			StartCoroutine(AnimateCharges(shootsCharges.charges));
		}

		if(runbotPlayer.robotSpecs.shieldCooldown <= 0 && runbotPlayer.robotSpecs.shieldActiveTime <= 0){
			shield.gameObject.SetActive (false);
		}
		else{
			if(!Blackboard.Instance.showTutorial){
				shield.gameObject.SetActive (true);
				Go.from(shield.transform, 0.5f, new TweenConfig().localPosition (shield.transform.localPosition + (Vector3.right * 600)).setEaseType(EaseType.ExpoOut));
			}
		}

		// Drives the BarHeight property from 0 back to the stored original height over 0.5 s.
		Go.to(this, 0.5f, new TweenConfig().floatProp ("BarHeight", originalLifeBarHeight).setEaseType(EaseType.ExpoOut));

		yield return new WaitForSeconds(0.3f);

		appearAnimationEnded = true;

		foreach (Transform animatedText in animatedTexts)
		{
			animatedText.gameObject.SetActive(true);
			Go.from(animatedText, 0.4f, new TweenConfig().scale(new Vector3(animatedText.localScale.x,0,animatedText.localScale.z)).setEaseType(EaseType.ExpoOut));
			yield return new WaitForSeconds(0.2f);
		}
	}

	/// <summary>
	/// The three calls from AppearAnimation run side by side, each showing its sprites 0.15 s
	/// apart.
	/// </summary>
	IEnumerator AnimateCharges(exSprite[] _charges)
	{
		foreach (var border in _charges)
		{
			border.gameObject.SetActive(true);
			yield return new WaitForSeconds(0.15f);
		}
	}

	/// <summary>
	/// shieldDamage is set first so the flash setter uses the right color. The sprite shake and
	/// recolor run only for unshielded hits, and only when none is running. The flash runs when no
	/// flash tween is active. Calls made during a running tween are ignored rather than restarting
	/// it.
	/// </summary>
	public void DoDamageEffect(bool _useShield = false)
	{
		shieldDamage = _useShield;
		if(damageEffectTween == null && !_useShield)
		{
			DamageEffect = 0f;
			damageEffectTween = Go.to(this, 0.7f, new TweenConfig().floatProp ("DamageEffect", 0.5f));
			damageEffectTween.setOnCompleteHandler(DoDamageEffectCompleted);

			foreach (exSprite item in affectOnDamage)
			{
				Go.to(item.transform, 0.7f, new TweenConfig().shake(Vector3.one * 20, ShakeType.Position, 5, true));
			}
		}

		if(damageFlashTween == null)
		{
			DamageEffectScreenFlash = 1f;
			damageFlash.enabled = true;
			damageFlashTween = Go.to(this, 0.5f, new TweenConfig().floatProp ("DamageEffectScreenFlash", 0f));
			damageFlashTween.setOnCompleteHandler(DoDamageFlashEffectCompleted);
		}
	}

	/// <summary>
	/// Puts back the colors and local positions captured in Initialize, which undoes both the
	/// gradient tint and the shake offset.
	/// </summary>
	private void DoDamageEffectCompleted(AbstractTween _tween)
	{
		for (int i = 0; i < affectOnDamage.Length; i++)
		{
			exSprite currentHudSprite = affectOnDamage[i];
			ApplyHudColorAndNoise(currentHudSprite, originalColors[i], 0f);
			affectOnDamage[i].transform.localPosition = originalPositions[i];
		}

		damageEffectTween = null;
	}

	/// <summary>
	/// Leaves the renderer on while its Animation is playing, so a hit flash that ends doesn't
	/// switch off an active warning flash.
	/// </summary>
	private void DoDamageFlashEffectCompleted(AbstractTween _tween)
	{
		if(!damageFlash.gameObject.GetComponent<Animation>().isPlaying)
		{
			damageFlash.enabled = false;
		}

		damageFlashTween = null;
	}

	/// <summary>
	/// The noise goes in the alpha of the shader's _ColorEffect color; passing 0 clears it.
	/// </summary>
	private void ApplyHudColorAndNoise(exSprite _hudElement, Color _color, float _noise)
	{
		_hudElement.color = _color;
		_hudElement.GetComponent<Renderer>().material.SetColor("_ColorEffect", new Color(1f,1f,1f, _noise));
	}

	/// <summary>
	/// Turning the warning on resets the flash to the normal damage color before playing the
	/// Animation; turning it off stops the Animation.
	/// </summary>
	public void EnableFlashWarning(bool _enable)
	{
		damageFlash.enabled = _enable;

		if(_enable)
		{
			damageFlash.material.color = damageFlashColor;
			damageFlash.gameObject.GetComponent<Animation>().Play();
		}
		else 
			damageFlash.gameObject.GetComponent<Animation>().Stop();
	}

	public void PoliceRadioHijacking()
	{

	}

	/// <summary>
	/// The pose editor is chosen only when logged in with a stored surpassed-player ID; every other
	/// case exits to the main menu.
	/// </summary>
	public void GoToScenePoseEditor()
	{
		if(BravoFacebookManager.IsLogged && !string.IsNullOrEmpty(Blackboard.Instance.saveData.lastPlayerSurpassedID))
		{
			GameMode.Instance.ExitGame("PoseEditor",true);
			GameAnalytics.NewDesignEvent("Game:Next:PoseEditor");
		}
        else
		{
			GameMode.Instance.ExitGame("MainMenu",true);
			GameAnalytics.NewDesignEvent("Game:Next:MainMenu");
		}
	}
	/// <summary>
	/// Restores normal time scale before leaving the game scene.
	/// </summary>
	public void GoToMainMenuScene()
	{
		Time.timeScale = 1f;

		GameMode.Instance.ExitGame("MainMenu",true);
	}
	
	public void RestryGame()
	{
		GameMode.Instance.Retry(true);

		GameAnalytics.NewDesignEvent("Game:Next:Game");
	}
}
