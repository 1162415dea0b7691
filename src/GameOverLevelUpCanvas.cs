/*
 * Drives the end-of-run screen: it counts up the player's level, the run distance and the coins,
 * fills the experience bar, then animates six power-up bars and decides whether the level-up
 * button is unlocked. On enable it reads save data through Blackboard and GameMode, subscribes to
 * battery bank changes and hides the navigation buttons. AnimationText runs its stages in sequence
 * and shows those buttons once the jetpack bar, the one bar it waits for, ends. Pressing the
 * button either opens the store or spends batteryCells through LevelUpByCoins, then plays the
 * level-up informer and animates the bars again. CheckFinishedAnimations counts the six bar
 * completions to fire onAllAnimationComplete. A rewarded video flow through FyberCallback can
 * credit the run's coins a second time and marks the screen to replay its count-up on the next
 * enable.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using GameAnalyticsSDK;
using FyberPlugin;

public class GameOverLevelUpCanvas : MonoBehaviour
{
    public delegate void OnAllAnimationbarComplete();
    /// <summary>
    /// Raised by CheckFinishedAnimations once six bar coroutines have reported; PlayAnimLevelUp
    /// subscribes the informer's close method just before a batch so the informer shuts when that
    /// batch ends.
    /// </summary>
    public event OnAllAnimationbarComplete onAllAnimationComplete;

    protected ExperienceModule experienceModule;
    /// <summary>
    /// Coins needed for the next level; the default is overwritten in OnEnable and after each
    /// level-up from ExperienceModule.GetLevelCoins.
    /// </summary>
    protected int valueForNextRank = 5;
    /// <summary>
    /// Seconds waited between steps in OpenAnimation and OpenAnimation2, so a 30-step fill takes
    /// about 1.5 seconds.
    /// </summary>
    protected float intervals = 0.05f;

    private int currentEnergy;
    private int maxEnergy = 7;

    /// <summary>
    /// Replaced in Awake by the saved maximum power-up time.
    /// </summary>
    private float _maxSecondsPowerUp = 7;
    private float _currentSecondsPowerUp;
    /// <summary>
    /// Acts as a floor of 2 seconds in OnEnable and afterwards holds the jetpack's saved current
    /// value, which AnimationPowerUpJetPack writes and prints.
    /// </summary>
    private float _currentSecondsPowerUpFly = 2;
    private float _currentSecondsPowerUpMagnet = 2;
    /// <summary>
    /// Floor of 1 for the coin multiplier; OnEnable raises the saved value to it or copies the
    /// saved value into it.
    /// </summary>
    private float _currentValueCoinMultiplier = 1;
    //GameOver Panel
    public Text coinsEarned;
    public Text experience;
    public Text distance;
    //LevelUp Panel
    public Text currentLevel;
    public Text nextLevel;
    public Text coinsForNextLevel;
    public Image levelBar;
    public Image energyBar;
    public Text textEnergyBar;
    public Text textEnergyInc;
    public Image jetPackBar;
    public Text textJetPackBar;
    public Text textJetPackInc;
    public Image magneticBar;
    public Text textMagneticBar;
    public Text textMagneticInc;
    public Image coinMultiplierBar;
    public Text textCoinMultiplierBar;
    public Text textCoinMultiplierInc;
    public Image distanceMultiplierBar;
    public Text textDistanceMultiplierBar;
    public Text textDistanceMultiplierInc;
    public Image speedMultiplierBar;
    public Text textSpeedMultiplierBar;
    public Text textSpeedMultiplierInc;
    public Button levelUp;
    public Text textLevelUp;

    public AudioClip countSound2;
    public AudioClip countSoundPows;

    public GameObject loadingVideoPupUp;

    public PopUpController storePopUp;

    public ArmorInformer armorInformer;

    public Sprite buttonLock;
    public Sprite buttonUnLock;

    public Color activeButton;
    public Color inactiveColor;

    [Header("Json Data")]
    private float timeBarValue = 1.0f;
    /// <summary>
    /// Fill fraction last shown on the jetpack bar; it is kept between calls, so a later animation
    /// only grows the bar from here, as do the four fields below for their bars.
    /// </summary>
    private float _currentProgressPowerUp;
    private float _currentProgressPowerUpMag;
    private float _currentProgressPowerUpCoin;
    private float _currentProgressPowerUpDist;
    private float _currentProgressPowerUpSpeed;

    // Referencias //
    public GameObject levelUpInformer;
    public Animator unlockButtonAnimator;
    public FXSoundPlayer ButtonUnlockSound;
    public GameObject cameraRender;
    public LevelUpInformer levelUpInformerScript;
    public GameObject block;
    public GameObject buttonHome;
    public GameObject buttonRun;
    public ParticleForceEditor particleCoin; 

    /// <summary>
    /// Last shown fill fraction of the energy bar, used like the power-up progress fields.
    /// </summary>
    private float progressCurrent = 0.0f;

    private List<PowerUpData> _powerUpsData;
    /// <summary>
    /// Set when a video flow ends or fails so the next OnEnable replays AnimationText once.
    /// </summary>
    private bool _watchedVideo;
    /// <summary>
    /// Set by a finished rewarded video; AnimationText then plays the coin particle effect once and
    /// clears it.
    /// </summary>
    private bool _coinMultiply = false;

    private int _playerLevel;
    private ExperienceModule _playerExperience;

    public Sprite colorYellow;
    public Sprite colorDefault;
    /// <summary>
    /// Number of bar coroutines that have finished in the current batch; CheckFinishedAnimations
    /// resets it at six.
    /// </summary>
    private int checks;

    /// <summary>
    /// Button hidden when a video was requested, kept so it can be shown again if the video fails
    /// or is aborted.
    /// </summary>
    private GameObject currentPopUp;

    /// <summary>
    /// Counts calls of VideoWatchedEditor so its first call does nothing.
    /// </summary>
    private int cont;

    // Use this for initialization
    void Awake()
    {
        // Fetched in Awake because OnEnable, which Unity calls before Start on first activation,
        // needs it to price the next level.
        experienceModule = Blackboard.Instance.GetComponent<ExperienceModule>();
        _maxSecondsPowerUp = Blackboard.Instance.saveData.maxPowerUpTime;
    }

    void Start()
    {
        // Wraps the six power-up entries of the save data.
        _powerUpsData = new List<PowerUpData>()
        {
            new PowerUpData(Blackboard.Instance.saveData.powerUpCoins),
            new PowerUpData(Blackboard.Instance.saveData.powerUpDistance),
            new PowerUpData(Blackboard.Instance.saveData.powerUpJetpack),
            new PowerUpData(Blackboard.Instance.saveData.powerUpMagnetic),
            new PowerUpData(Blackboard.Instance.saveData.powerUpSpeed),
            new PowerUpData(Blackboard.Instance.saveData.powerUpStrength)
        };

        // Shows the bar as it stood before this run: experience gathered minus this run's distance
        // over the current reward's requirement, e.g. 800 total, 300 this run and 1000 required
        // gives 0.5.
        levelBar.fillAmount = (Blackboard.Instance.saveData.totalDistanceRun - GameMode.Instance.GetDistance()) / BoxReward.instance.GetcurrentReward().experienceRequired;
        // StartCoroutine runs AnimationText up to its first yield before _playerLevel is set
        // below; that frame shows 0 anyway because t is 0, and later frames read the assigned
        // level.
        StartCoroutine(AnimationText());

        _playerExperience = Blackboard.Instance.experienceModule;
        _playerLevel = _playerExperience.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
    }

    void OnEnable()
    {
        // The navigation buttons stay hidden until AnimationText has finished counting.
        buttonHome.SetActive(false);
        buttonRun.SetActive(false);
        cameraRender.SetActive(true);

        // Takes the Animator from the level-up button when it has one and resets it so no unlock
        // animation from a previous opening keeps playing; ChangeColorLevelUp relies on this
        // reference.
        if (levelUp.GetComponent<Animator>())
        {
            unlockButtonAnimator = levelUp.GetComponent<Animator>();
            unlockButtonAnimator.Rebind();
            unlockButtonAnimator.Stop();
        }

		// Paired with the unsubscribe in OnDisable so the handler is attached once per opening.
		Blackboard.Instance.saveData.onBatteryBankChangedEvent += OnBatteryChangedHandler;
		// Price of the level after the player's rounded current rank.
		valueForNextRank = experienceModule.GetLevelCoins(experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience) + 1);

        // After a video flow the screen is re-enabled, so the counting animation is replayed once
        // and the flag cleared.
        if (_watchedVideo)
        {
            StartCoroutine(AnimationText());
            _watchedVideo = false;
        }

		currentLevel.text = "LEVEL: " + Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
		nextLevel.text = "LEVEL: " + (Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience) + 1);
        coinsForNextLevel.text = valueForNextRank.ToString(); 

        currentEnergy = (int)GameMode.Instance.runbotPlayer.maxnumberOfCollisionsLeft;

        // Keeps the saved jetpack time at least 2 seconds: a saved 1.5 becomes 2, while a saved
        // 3.0 is copied into the field instead.
        if (Blackboard.Instance.saveData.currentPowerUpTime < _currentSecondsPowerUpFly)
        {
            Blackboard.Instance.saveData.currentPowerUpTime = _currentSecondsPowerUpFly;
        }
        else
        {
            _currentSecondsPowerUpFly = Blackboard.Instance.saveData.currentPowerUpTime;
        }

        // Same floor for the coin multiplier: a saved value under 1 is raised to 1, otherwise the
        // field takes the saved value.
        if (Blackboard.Instance.saveData.powerUpCoins.currentValue < _currentValueCoinMultiplier)
        {
            Blackboard.Instance.saveData.powerUpCoins.currentValue = _currentValueCoinMultiplier;
        }
        else
        {
            _currentValueCoinMultiplier = Blackboard.Instance.saveData.powerUpCoins.currentValue;
        }

        // Reports the coins earned this run to GameAnalytics as a source.
        GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource,"Coin",GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Total), "Play", "null");
    }

    void OnDisable()
    {
        // Stops the count-up and bar coroutines so none keeps writing to the screen while hidden.
        StopAllCoroutines();
		Blackboard.Instance.saveData.onBatteryBankChangedEvent -= OnBatteryChangedHandler;
        cameraRender.SetActive(false);
        // Clears the counters so the next opening counts up from zero; Unity also calls a method
        // named Reset in the editor when the component is reset.
        this.Reset();
    }

    /// <summary>
    /// Rechecks the level-up button whenever the battery bank changes: it unlocks only when the bar
    /// is full and this run's relative coins plus batteryCells reach valueForNextRank, e.g. 40 plus
    /// 70 against a price of 100.
    /// </summary>
    public void OnBatteryChangedHandler(int _currentBank, int _quantity)
    {
        // Passing the name as a string only stops an OpenAnimation started by that same name.
        StopCoroutine("OpenAnimation");
        if (levelBar.fillAmount >= 1.0f)
        {
            int points = GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative);
            if (points + Blackboard.Instance.saveData.batteryCells >= valueForNextRank)
            {
                ChangeColorLevelUp(true);
            }
            else
            {
                ChangeColorLevelUp(false, true);
            }
        }
        else
        {
            ChangeColorLevelUp(false, true);
        }
    }

    /// <summary>
    /// Runs the end-of-run count-up in stages, each lasting about one second of frame time: level,
    /// then distance with the experience bar, then coins, then the power-up bars.
    /// </summary>
    IEnumerator AnimationText()
    {
        float shownExp = Blackboard.Instance.saveData.totalDistanceRun - GameMode.Instance.GetDistance();
        float currentExp = Blackboard.Instance.saveData.totalDistanceRun;
        float expRequired = BoxReward.instance.GetcurrentReward().experienceRequired;
        coinsForNextLevel.text = valueForNextRank.ToString(); 

        float t = 0.0f;
        float _aux = 0;
        while(t < 1.0f)
        {
            // Scales the level by elapsed time, so level 12 shows 06 halfway through; the exact
            // value is written after the loop because t stops on the frame it passes 1.
            _aux = _playerLevel * t;
            experience.text = _aux.ToString("00");
            t += Time.deltaTime;
            yield return null;
        }
        experience.text = _playerLevel.ToString("00");

        t = 0.0f;
        _aux = 0;
        while (t < 1.0f)
        {
            _aux = GameMode.Instance.GetDistance() * t;
            distance.text = _aux.ToString("00");
            // Grows from the pre-run experience toward the requirement and is clamped to the
            // experience actually owned: with 1000 required, 500 before the run and 800 now, t of
            // 0.2 shows 700, and t of 0.4 gives 900, held at 800, a fill of 0.8.
            shownExp = (expRequired * t) + (Blackboard.Instance.saveData.totalDistanceRun - GameMode.Instance.GetDistance());
            if (shownExp > currentExp)
            {
                shownExp = currentExp;
            }
            if (shownExp > expRequired)
            {
                shownExp = expRequired;
            }
            float progress = (shownExp / expRequired);
            if (shownExp > expRequired)
            {
                progress = 1;
            }
            levelBar.fillAmount = progress;
            // Plays the count sound on every frame of this stage.
            SoundManager.Instance.Play2DSound(countSound2);
            t += Time.deltaTime;
            yield return null;
        }

        // A full bar unlocks the button only if coins cover the price; in the other cases it stays
        // locked but clickable so a press can open the store.
        if (Blackboard.Instance.saveData.totalDistanceRun >= expRequired)
        {
            levelBar.fillAmount = 1.0f;
            if (GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative) + Blackboard.Instance.saveData.batteryCells >= valueForNextRank)
            {
                ChangeColorLevelUp(true);
            }
            else
            {
                ChangeColorLevelUp(false, true);
            }

        }
        else
        {
            ChangeColorLevelUp(false, true);
        }

        distance.text = ((int)GameMode.Instance.GetDistance()).ToString();
        
         t = 0.0f;
         _aux = 0;
         while(t < 1.0f)
         {
             _aux = GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Total) * t;
             this.coinsEarned.text = (_aux).ToString("0");
             t += Time.deltaTime;
             yield return null;
         }

         coinsEarned.text = GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Total).ToString();
         // Plays the coin absorption effect once after a doubled-coin video.
         if (_coinMultiply)
         {
             particleCoin.SetOriginByTransform(coinsEarned.transform.position);
             particleCoin.AbsortionParticlesHandler();
             _coinMultiply = false;
         }

        // The five other bars run in parallel, and only the jetpack bar is waited for before the
        // buttons are shown.
        StartCoroutine(AnimationEnergy(false));
        StartCoroutine(AnimationPowerUpMagnetic(false));
        StartCoroutine(AnimationPowerUpCoinMultiplier(false));
        StartCoroutine(AnimationPowerUpDistanceMultiplier(false));
        StartCoroutine(AnimationPowerUpSpeedMultiplier(false));
        yield return StartCoroutine(AnimationPowerUpJetPack(false));

        // On the first game the block object is shown with the buttons; PressButtonNextLevel hides
        // it again.
        if(Blackboard.Instance.saveData.firstTimeGamePlay)
        {
            block.SetActive(true);
        }
        buttonRun.SetActive(true);
        buttonHome.SetActive(true);

        // Stores the bar's final fill as a whole percentage, e.g. 0.83 becomes 83.
        Blackboard.Instance.saveData.currentDistProg = (int)(levelBar.fillAmount * 100);
    }

    /// <summary>
    /// Grows the jetpack bar from its last shown fraction to current over max value in about
    /// timeBarValue seconds. When _updateLevel is set it turns the bar yellow and adds the gain in
    /// seconds to the increment label. It reports to CheckFinishedAnimations even when there is
    /// nothing to grow.
    /// </summary>
    IEnumerator AnimationPowerUpJetPack(bool _updateLevel)
    {
        float _currentPowVal = _currentSecondsPowerUpFly = Blackboard.Instance.saveData.powerUpJetpack.currentValue;
        float _maxPowVal = Blackboard.Instance.saveData.powerUpJetpack.maxValue;
        float progress = _currentPowVal / _maxPowVal;
        // Whole gap to cover, e.g. a shown 0.2 and a new 0.6 give 0.4, added in per-frame slices
        // of offset times deltaTime over timeBarValue.
        float offset = progress - _currentProgressPowerUp;
        if(_currentProgressPowerUp < progress && _updateLevel)
        {
            jetPackBar.sprite = colorYellow;
        }
        while (_currentProgressPowerUp < progress)
        {
            _currentProgressPowerUp += offset * (Time.deltaTime / timeBarValue);
            jetPackBar.fillAmount = _currentProgressPowerUp;
            
            // The last slice overshoots, so the fraction is pinned to the target before the loop
            // exits.
            if (_currentProgressPowerUp > progress)
            {
                _currentProgressPowerUp = progress;
                jetPackBar.fillAmount = _currentProgressPowerUp;
                if (_updateLevel)
                {
                    float aux;
                    // Reads the previous increment label (a leading plus sign parses) or 0 if it
                    // fails, then adds the gain: an offset of 0.1 on a 7-second max adds 0.7.
                    float.TryParse(textJetPackInc.text, out aux);
                    textJetPackInc.text = "+" + ((aux + (offset * _maxPowVal))).ToString("0.0");
                    textJetPackInc.color = Color.green;
                }
                break;
            }

            yield return null;
        }
        textJetPackBar.text = (_currentSecondsPowerUpFly).ToString("0.0") + " s  / " + (_maxPowVal).ToString() + " s ";
        CheckFinishedAnimations();
    }

    /// <summary>
    /// Same bar animation as the jetpack, for the magnet power-up, labelled in seconds.
    /// </summary>
    IEnumerator AnimationPowerUpMagnetic(bool _updateLevel)
    {
        float _currentPowVal = Blackboard.Instance.saveData.powerUpMagnetic.currentValue;
        float _maxPowVal = Blackboard.Instance.saveData.powerUpMagnetic.maxValue;
        float progress = _currentPowVal / _maxPowVal;
        float offset = progress - _currentProgressPowerUpMag;
        if (_currentProgressPowerUpMag < progress && _updateLevel)
        {
            magneticBar.sprite = colorYellow;
        }
        while (_currentProgressPowerUpMag < progress)
        {
            _currentProgressPowerUpMag += offset * (Time.deltaTime / timeBarValue);
            magneticBar.fillAmount = _currentProgressPowerUpMag;

            if (_currentProgressPowerUpMag > progress)
            {
                _currentProgressPowerUpMag = progress;
                magneticBar.fillAmount = _currentProgressPowerUpMag;

                if (_updateLevel)
                {
                    float aux;
                    float.TryParse(textMagneticInc.text, out aux);
                    textMagneticInc.text = "+" + ((aux + (offset * _maxPowVal))).ToString("0.0");
                    textMagneticInc.color = Color.green;
                }
                break;
            }

            yield return null;
        }
        textMagneticBar.text = (_currentPowVal).ToString("0.0") + " s  / " + (_maxPowVal).ToString() + " s ";
        CheckFinishedAnimations();
    }

    /// <summary>
    /// Same bar animation for the coin multiplier, labelled as a factor.
    /// </summary>
    IEnumerator AnimationPowerUpCoinMultiplier(bool _updateLevel)
    {
        float _currentPowVal = Blackboard.Instance.saveData.powerUpCoins.currentValue;
        float _maxPowVal = Blackboard.Instance.saveData.powerUpCoins.maxValue;
        float progress = _currentPowVal / _maxPowVal;
        float offset = progress - _currentProgressPowerUpCoin;
        if (_currentProgressPowerUpCoin < progress && _updateLevel)
        {
            coinMultiplierBar.sprite = colorYellow;
        }
        while (_currentProgressPowerUpCoin < progress)
        {
            _currentProgressPowerUpCoin += offset * (Time.deltaTime / timeBarValue);
            coinMultiplierBar.fillAmount = _currentProgressPowerUpCoin;

            if (_currentProgressPowerUpCoin > progress)
            {
                _currentProgressPowerUpCoin = progress;
                coinMultiplierBar.fillAmount = _currentProgressPowerUpCoin;

                if (_updateLevel)
                {
                    float aux;
                    float.TryParse(textCoinMultiplierInc.text, out aux);
                    textCoinMultiplierInc.text = "+" + ((aux + (offset * _maxPowVal))).ToString("0.0");
                    textCoinMultiplierInc.color = Color.green;
                }
                break;
            }

            yield return null;
        }
        textCoinMultiplierBar.text = " X " + (_currentPowVal).ToString("0.0");
        CheckFinishedAnimations();
    }

    /// <summary>
    /// Same bar animation for the distance multiplier, labelled as a factor.
    /// </summary>
    IEnumerator AnimationPowerUpDistanceMultiplier(bool _updateLevel)
    {
        float _currentPowVal = Blackboard.Instance.saveData.powerUpDistance.currentValue;
        float _maxPowVal = Blackboard.Instance.saveData.powerUpDistance.maxValue;
        float progress = _currentPowVal / _maxPowVal;
        float offset = progress - _currentProgressPowerUpDist;
        if (_currentProgressPowerUpDist < progress && _updateLevel)
        {
            distanceMultiplierBar.sprite = colorYellow;
        }
        while (_currentProgressPowerUpDist < progress)
        {
            _currentProgressPowerUpDist += offset * (Time.deltaTime / timeBarValue);
            distanceMultiplierBar.fillAmount = _currentProgressPowerUpDist;

            if (_currentProgressPowerUpDist > progress)
            {
                _currentProgressPowerUpDist = progress;
                distanceMultiplierBar.fillAmount = _currentProgressPowerUpDist;

                if (_updateLevel)
                {
                    float aux;
                    float.TryParse(textDistanceMultiplierInc.text, out aux);
                    textDistanceMultiplierInc.text = "+" + ((aux + (offset * _maxPowVal))).ToString("0.0");
                    textDistanceMultiplierInc.color = Color.green;
                }
                break;
            }

            yield return null;
        }
        textDistanceMultiplierBar.text = " X " + (_currentPowVal).ToString("0.0");
        CheckFinishedAnimations();
    }

    /// <summary>
    /// Same bar animation for the speed power-up, labelled with a plus sign.
    /// </summary>
    IEnumerator AnimationPowerUpSpeedMultiplier(bool _updateLevel)
    {
        float _currentPowVal = Blackboard.Instance.saveData.powerUpSpeed.currentValue;
        float _maxPowVal = Blackboard.Instance.saveData.powerUpSpeed.maxValue;
        float progress = _currentPowVal / _maxPowVal;
        float offset = progress - _currentProgressPowerUpSpeed;
        if (_currentProgressPowerUpSpeed < progress && _updateLevel)
        {
            speedMultiplierBar.sprite = colorYellow;
        }
        while (_currentProgressPowerUpSpeed < progress)
        {
            _currentProgressPowerUpSpeed += offset * (Time.deltaTime / timeBarValue);
            speedMultiplierBar.fillAmount = _currentProgressPowerUpSpeed;

            if (_currentProgressPowerUpSpeed > progress)
            {
                _currentProgressPowerUpSpeed = progress;
                speedMultiplierBar.fillAmount = _currentProgressPowerUpSpeed;

                if (_updateLevel)
                {
                    float aux;
                    float.TryParse(textSpeedMultiplierInc.text, out aux);
                    textSpeedMultiplierInc.text = "+" + ((aux + (offset * _maxPowVal))).ToString("0.0");
                    textSpeedMultiplierInc.color = Color.green;
                }
                break;
            }

            yield return null;
        }
        textSpeedMultiplierBar.text = " + " + (_currentPowVal).ToString("0.0");
        CheckFinishedAnimations();
    }

    /// <summary>
    /// Same bar animation for the strength power-up on the energy bar; its increment label is
    /// parsed as an integer and the gain rounded, so an offset of 0.3 on a max of 7 adds 2.
    /// </summary>
    IEnumerator AnimationEnergy(bool _updateLevel)
    {
        float progress = Blackboard.Instance.saveData.powerUpStrength.currentValue / Blackboard.Instance.saveData.powerUpStrength.maxValue;
        float offset = progress - progressCurrent;
        float _currentValue = Blackboard.Instance.saveData.powerUpStrength.currentValue;
        float _maxValue = Blackboard.Instance.saveData.powerUpStrength.maxValue;
        if (progressCurrent < progress && _updateLevel)
        {
            energyBar.sprite = colorYellow;
        }
        while (progressCurrent < progress)
        {
            progressCurrent += offset * (Time.deltaTime / timeBarValue);
            energyBar.fillAmount = progressCurrent;
            
            if (progressCurrent > progress)
            {
                progressCurrent = progress;
                energyBar.fillAmount = progressCurrent;

                if (_updateLevel)
                {
                    int aux;
                    int.TryParse(textEnergyInc.text, out aux);
                    textEnergyInc.text = "+" + (Mathf.Round((aux + (offset * Blackboard.Instance.saveData.powerUpStrength.maxValue))));
                    textEnergyInc.color = Color.green;
                }
                break;
            }

            yield return null;
        }
        textEnergyBar.text = _currentValue.ToString("0.0") + " / " + _maxValue.ToString("0.0");
        CheckFinishedAnimations();
    }

    /// <summary>
    /// Steps the experience bar from its pre-run value in slices of a thirtieth of the requirement,
    /// at least 1, every intervals seconds, until it reaches the owned experience or the
    /// requirement, then sets the button state; a requirement of 900 steps by 30.
    /// </summary>
    IEnumerator OpenAnimation2()
    {
        float shownExp = Blackboard.Instance.saveData.totalDistanceRun - GameMode.Instance.GetDistance();
        bool _break = false;
        float currentExp = Blackboard.Instance.saveData.totalDistanceRun;
        float expRequired = BoxReward.instance.GetcurrentReward().experienceRequired;
        coinsForNextLevel.text = valueForNextRank.ToString();

        float progress;
        
        do
        {
            // The slice is a float division here, so a requirement of 45 steps by 1.5.
            shownExp = shownExp + ((expRequired / 30) > 1 ? (expRequired / 30) : 1);
            if (shownExp > currentExp)
            {
                shownExp = currentExp;
                _break = true;
            }
            if (shownExp > expRequired)
            {
                shownExp = expRequired;
            }
            progress = (shownExp / expRequired);
            if (shownExp > expRequired)
            {
                progress = 1;
            }
            levelBar.fillAmount = progress;
            SoundManager.Instance.Play2DSound(countSound2);
            
            yield return new WaitForSeconds(intervals);
        }while(!_break && shownExp < expRequired);

        if (progress >= 1.0f)
        {
            levelBar.fillAmount = 1.0f;
            if (GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative) + Blackboard.Instance.saveData.batteryCells >= valueForNextRank)
            {
                ChangeColorLevelUp(true);
            }
            else
            {
                ChangeColorLevelUp(false, true);
            }
                
        }
        else
        {
            ChangeColorLevelUp(false, true);
        }
    }

    /// <summary>
    /// Fills the bar with batteryCells against the next level's price in steps every intervals
    /// seconds, then unlocks the button only if the bar is full.
    /// </summary>
    IEnumerator OpenAnimation()
    {
        float coinsText = 0;
        bool _break = false;
        int currentCredits = Blackboard.Instance.saveData.batteryCells;
        coinsForNextLevel.text = valueForNextRank.ToString();

        float progress;

        do
        {
            // Integer division: a price of 90 steps by 3, and any price under 60 steps by 1.
            coinsText = coinsText + ((valueForNextRank / 30) > 1 ? (valueForNextRank / 30) : 1);
            if (coinsText > currentCredits)
            {
                coinsText = currentCredits;
                _break = true;
            }
            if (coinsText > valueForNextRank)
            {
                coinsText = valueForNextRank;
            }
            // coinsText is a float, so this ratio keeps its fraction, e.g. 45 of 90 fills half.
            progress = (coinsText / valueForNextRank);
            if (coinsText > valueForNextRank)
            {
                progress = 1;
            }
            levelBar.fillAmount = progress;
            SoundManager.Instance.Play2DSound(countSound2);

            yield return new WaitForSeconds(intervals);
        } while (!_break && coinsText < valueForNextRank);

        if (progress >= 1.0f)
        {
            ChangeColorLevelUp(true);
        }
        else
        {
            ChangeColorLevelUp(false, true);
        }
    }

    public void OpenAnimationHandler()
    {
    }

    /// <summary>
    /// Switches the level-up button between unlocked and locked sprite, colour, label and animator
    /// state. The store flag keeps a locked button clickable so PressButtonNextLevel can open the
    /// store. The label written here is what PressButtonNextLevel reads to choose its branch.
    /// </summary>
    private void ChangeColorLevelUp(bool _active, bool store = false)
    {
        levelUp.interactable = _active;
        unlockButtonAnimator.Stop();
        if (_active)
        {
            levelUp.GetComponent<Image>().sprite = buttonUnLock;
            textLevelUp.color = activeButton;
            textLevelUp.text = "LEVEL UP!";
            unlockButtonAnimator.Rebind();
            unlockButtonAnimator.Play("UnlockAnim");
        }
        else
        {
            levelUp.GetComponent<Image>().sprite = buttonLock;
            textLevelUp.color = inactiveColor;
            textLevelUp.text = "LOCKED";
            unlockButtonAnimator.Rebind();
            unlockButtonAnimator.Play("Idle"); 
        }
        if (store)
        {
            levelUp.interactable = true;
        }
    }

    public void PressButtonNextLevel()
    {
        // The branch is chosen by the label ChangeColorLevelUp last wrote, not by the interactable
        // flag.
        if (textLevelUp.text == "LOCKED")
        {
            int point = GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative);
            // Opens the store only when relative coins plus batteryCells fall short of the price;
            // the locked click sound plays either way.
            if (point + Blackboard.Instance.saveData.batteryCells < valueForNextRank)
            {
                 storePopUp.Open();
            }
            ButtonUnlockSound.PlaySound(ButtonUnlockSound.clips[1]);
        }
        else
        {
            ButtonUnlockSound.PlaySound(ButtonUnlockSound.clips[0]);
            // Spends the coins and raises the level first, so the informer and the level labels
            // below read the new level.
            LevelUpByCoins();

            ActiveLevelInformerAnimator();

            // Locks the button during the informer; OnBatteryChangedHandler below then sets its
            // state again from the new price.
            ChangeColorLevelUp(false, false);

            if (BoxReward.instance != null && BoxReward.instance.enabled)
            {
                BoxReward.instance.GiveReward();
            }
            // Raises the stored energy to the runner's current maximum, never lowers it.
            if (currentEnergy < (int)GameMode.Instance.runbotPlayer.maxnumberOfCollisionsLeft)
            {
                currentEnergy = (int)GameMode.Instance.runbotPlayer.maxnumberOfCollisionsLeft;
            }
            OnBatteryChangedHandler(0, 0);
            GameHudCanvas.Instance.HandleRefreshLess();
            UpdateLevelTextHandler();
        }

        // First game only: hides the block, shows the buttons, clears the flag and saves, on
        // either branch.
        if (Blackboard.Instance.saveData.firstTimeGamePlay)
        {
            block.SetActive(false);
            buttonRun.SetActive(true);
            buttonHome.SetActive(true);
            Blackboard.Instance.saveData.firstTimeGamePlay = false;
            Blackboard.Instance.SaveGame();
        }
    }

    public void ActivateAnimationsArmorInformer()
    {
        armorInformer.ActiveAnimation(true);
    }

    public void ResetAnimationsArmorInformer()
    {
        armorInformer.ResetAnimation();
    }

    public void EnableArmorInfoermer(bool _enable)
    {
        armorInformer.gameObject.SetActive(_enable);
    }

    /// <summary>
    /// Shows the level-up informer with the level just reached and starts its animation, which goes
    /// on to animate the power-up bars.
    /// </summary>
    public void ActiveLevelInformerAnimator()
    {
        if (!levelUpInformer.activeSelf)
        {
            levelUpInformer.SetActive(true);
        }

        ExperienceModule exp = Blackboard.Instance.experienceModule;
        int currenLevel = exp.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
        Text textLevelText = levelUpInformer.GetComponentInChildren<Text>();
        textLevelText.text = "LEVEL " + currenLevel.ToString();

        StartCoroutine(PlayAnimLevelUp());
    }

    IEnumerator PlayAnimLevelUp()
    {
        Animator anim = levelUpInformer.GetComponent<Animator>();
        if (anim != null)
        {
            anim.Play("LevelUp_Particles");
        }

        // Waits for the informer's animation on layer 0 to play through once before the bars
        // start.
        while(anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
        {
            yield return null;
        }
        // Subscribed here so the batch of six started below closes the informer;
        // CheckFinishedAnimations removes it again.
        onAllAnimationComplete += levelUpInformerScript.CloseInformer;
        SoundManager.Instance.Play2DSound(countSoundPows);
        StartCoroutine(AnimationEnergy(true));
        StartCoroutine(AnimationPowerUpJetPack(true));
        StartCoroutine(AnimationPowerUpMagnetic(true));
        StartCoroutine(AnimationPowerUpCoinMultiplier(true));
        StartCoroutine(AnimationPowerUpDistanceMultiplier(true));
        StartCoroutine(AnimationPowerUpSpeedMultiplier(true));
    }


    /// <summary>
    /// Counts bar completions shared by all bar coroutines and, at six, raises
    /// onAllAnimationComplete, resets the count and drops the informer's close handler, so each
    /// batch of six is expected to finish as a group.
    /// </summary>
    private void CheckFinishedAnimations()
    {
        checks++;
        if (checks >= 6)
        {
            if (onAllAnimationComplete != null)
            {
                onAllAnimationComplete();
            }
            checks = 0;
            onAllAnimationComplete -= levelUpInformerScript.CloseInformer;
        }
    }

    /// <summary>
    /// Raises the player one level when batteryCells cover the next level's price: distance
    /// progress resets, experience jumps to the new level's threshold, the price is deducted and
    /// reported, the next price and labels are updated and the bar animates again. The
    /// affordability check reads batteryCells alone; if it fails, only the purchasable-item count
    /// at the end runs.
    /// </summary>
    protected void LevelUpByCoins()
    {
        // Rounds the fractional rank to the nearest level, e.g. 4.6 becomes 5.
        int actualLevel = (int)Mathf.Round(Blackboard.Instance.GetComponent<ExperienceModule>().GetRank(Blackboard.Instance.saveData.playerExperience));
        int currentCredits = Blackboard.Instance.saveData.batteryCells;
        if (currentCredits >= Blackboard.Instance.GetComponent<ExperienceModule>().GetLevelCoins(actualLevel + 1))
        {
            Blackboard.Instance.saveData.totalDistanceRun = 0;
            int newLevel = actualLevel + 1;
            Blackboard.Instance.saveData.playerExperience = Blackboard.Instance.GetComponent<ExperienceModule>().GetLevelExp(newLevel);

            // The deduction is passed as a negative amount to the soft coin bank.
            Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, -valueForNextRank);

            int point = GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative) + Blackboard.Instance.saveData.batteryCells;

            // Percentage of the bar filled at the moment of levelling, sent with the progression
            // event.
            int levelProgress = (int)(levelBar.fillAmount * 100);
            GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSink, "Coin", valueForNextRank, "Level", newLevel.ToString());
            GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusComplete, levelProgress.ToString(), point);

            // Price for the level after the new one, used by every later button check.
            valueForNextRank = experienceModule.GetLevelCoins(newLevel + 1);
			currentLevel.text = "LEVEL: " + Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);
			nextLevel.text = "LEVEL: " + (Blackboard.Instance.experienceModule.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience) + 1);

            // Sets the save flag once the player first reaches level 11 or above.
            if (newLevel >= 11 )
            {
                if (!Blackboard.Instance.saveData.fiksuGoodPlayerSended)
                {
                    Blackboard.Instance.saveData.fiksuGoodPlayerSended = true;
                }
            }

            if (levelBar.fillAmount >= 1.0f)
            {

                if (GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative) + Blackboard.Instance.saveData.batteryCells >= valueForNextRank)
                {
                    ChangeColorLevelUp(true);
                }
                else
                {
                    ChangeColorLevelUp(false, true);
                }

            }
            else
            {
                ChangeColorLevelUp(false, true);
            }

            // Animates the bar from the reset progress toward the new requirement and sets the
            // button state when done.
            this.StartCoroutine(OpenAnimation2());

            if (newLevel > actualLevel)
            {
                BravoMissionManager.Instance.IncreaseValue("REACH_RANK");
            }
        }
        // Refreshes the purchasable item count whether or not the level-up happened.
        Blackboard.Instance.saveData.NumberOfPurchasableItems();
    }

    private void GiveRewardAnimation()
    {
        BoxReward.instance.GiveReward();
    }

    /// <summary>
    /// Starts a rewarded video: subscribes the finish handler and the four failure events, hides
    /// the button passed in and remembers it, shows the loading popup and closes this one. Each
    /// handler removes all five subscriptions so a later request does not stack them.
    /// </summary>
    public void WatchVideoLevelUp(GameObject _button)
    {
        FyberCallback.AdFinished += OnVideoFinishedLevelUp;
        FyberCallback.AdNotAvailable += OnVideoNotAvariable;
        FyberCallback.NativeError += OnVideoNotAvariable;
        FyberCallback.RequestFail += OnVideoNotAvariable;
        FyberCallback.VirtualCurrencyError += OnVideoNotAvariable;
        _button.SetActive(false);
        currentPopUp = _button;
        loadingVideoPupUp.SetActive(true);
        GetComponent<PopUpController>().Close();
        // Set before the request so the screen replays its count-up when it is opened again after
        // the video flow.
        _watchedVideo = true;
        FyberManager.Instance.RewardedVideoRequest();
    }

    /// <summary>
    /// Editor path for the doubled-coin reward: the first call only counts, the next credits the
    /// run's coins again and doubles the run total.
    /// </summary>
    void VideoWatchedEditor()
    {
        if (cont < 1)
        {
            cont++;
            return;
        }
        loadingVideoPupUp.SetActive(false);
        GetComponent<PopUpController>().Open();
        coinsEarned.color = Color.green;
        Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Total));
        GameMode.Instance.TotalEarnedPoweritems += GameMode.Instance.TotalEarnedPoweritems;
        // Cancels any pending Invoke of this method so the reward is not granted repeatedly.
        CancelInvoke("VideoWatchedEditor");
        _watchedVideo = true;
    }

    private void Reset()
    {
        coinsEarned.text = "0";
        experience.text = "0";
        distance.text = "0";
    }

    /// <summary>
    /// Generic so one method can subscribe to failure events of different argument types; it
    /// restores the popups and the hidden button, unsubscribes all five handlers and logs a failed
    /// reward.
    /// </summary>
    void OnVideoNotAvariable<T>(T adFormat)
    {
        loadingVideoPupUp.SetActive(false);
        GetComponent<PopUpController>().Open();
        if (currentPopUp != null)
        {
            currentPopUp.SetActive(true);
        }
        FyberCallback.AdFinished -= OnVideoFinishedLevelUp;
        FyberCallback.AdNotAvailable -= OnVideoNotAvariable;
        FyberCallback.NativeError -= OnVideoNotAvariable;
        FyberCallback.RequestFail -= OnVideoNotAvariable;
        FyberCallback.VirtualCurrencyError -= OnVideoNotAvariable;
        _watchedVideo = true;
        GameAnalytics.NewDesignEvent("VideoReward:CoinsX2:0");
    }

    /// <summary>
    /// Only rewarded videos are handled: CLOSE_FINISHED credits the run's coins to the bank a
    /// second time, doubles the run total and queues the coin effect, CLOSE_ABORTED shows the
    /// hidden button again, and any other message changes nothing but the cleanup below.
    /// </summary>
    void OnVideoFinishedLevelUp(AdResult result)
    {
        loadingVideoPupUp.SetActive(false);
        GetComponent<PopUpController>().Open();
        switch (result.AdFormat)
        {
            case AdFormat.REWARDED_VIDEO:
                Debug.Log("video closed with result: " + result.Status + "and message: " + result.Message);
                if (result.Message == "CLOSE_FINISHED")
                {
                    coinsEarned.color = Color.green;
                    Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Total));
                    GameMode.Instance.TotalEarnedPoweritems += GameMode.Instance.TotalEarnedPoweritems;
                    _coinMultiply = true;
                    GameAnalytics.NewResourceEvent(GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "Coin", GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Total) * 2f, "Reward", "Video_reward");
                    GameAnalytics.NewDesignEvent("VideoReward:CoinsX2:1");
                }
                if (result.Message == "CLOSE_ABORTED")
                {
                    if (currentPopUp != null)
                    {
                        currentPopUp.SetActive(true);
                    }
                    GameAnalytics.NewDesignEvent("VideoReward:CoinsX2:0");
                }
                break;
            default:
                break;
        }
        FyberCallback.AdFinished -= OnVideoFinishedLevelUp;
        FyberCallback.AdNotAvailable -= OnVideoNotAvariable;
        FyberCallback.NativeError -= OnVideoNotAvariable;
        FyberCallback.RequestFail -= OnVideoNotAvariable;
        FyberCallback.VirtualCurrencyError -= OnVideoNotAvariable;
        _watchedVideo = true;
    }

    IEnumerator ShowArmorImage()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.0f);
            yield return new WaitForSeconds(0.0f);
            yield return null;
        }
    }

    /// <summary>
    /// Counts the level label up from 0 to the current rounded rank over about one second,
    /// refreshing the cached level used by AnimationText.
    /// </summary>
    IEnumerator UpdateLevelText()
    {
        _playerExperience = Blackboard.Instance.experienceModule;
        _playerLevel = _playerExperience.GetRankNumberRounded(Blackboard.Instance.saveData.playerExperience);

        float t = 0.0f;
        float _aux = 0;
        while (t < 1.0f)
        {
            _aux = _playerLevel * t;
            experience.text = _aux.ToString("00");
            t += Time.deltaTime;
            yield return null;
        }
        experience.text = _playerLevel.ToString("00");
    }

    public void UpdateLevelTextHandler()
    {
        StartCoroutine(UpdateLevelText());
    }

    public void InfoArmorRewardImage()
    {
    }
}
