/*
 * Runs the in-game pause flow around PanelPauseCanvas: P opens the panel, which stops time, or
 * closes it and starts a resume countdown. While _resumeGame is set, Update calls CountDownTimer
 * every frame. The countdown runs three seconds in unscaled time and fades the background. At zero
 * it restores Time.timeScale, hides the timer and background, and resets itself. Update also keeps
 * the coin label current.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class MoneyPauseGamePlay : MonoBehaviour
{

    public static MoneyPauseGamePlay instance;

    public UnityEngine.UI.Text coinsText;

    public UnityEngine.UI.Text cardText;
    public GameObject cont3;
    public GameObject cont4;

    public PanelPauseCanvas popUpPause;

    public UnityEngine.UI.Text timerText;
    public UnityEngine.UI.Text moneyInfo;
    public UnityEngine.UI.Text metersInfo;
    public UnityEngine.UI.Text bestMeters;

    public UnityEngine.UI.Image background;
    public UnityEngine.UI.Image buttonPause;

    private bool _resumeGame = false;
    private bool _countDownActivated = false;
    private float _currentTime;
    private float _backgroundAlfa;

    public bool isPlaying = true;

    float _timeToStart = 3;
    bool _activeCounter = true;
    // Use this for initialization
    private void Awake()
    {
        // Static handle, overwritten by whichever instance wakes last.
        instance = this;
    }

    private void OnEnable()
    {
        Blackboard.Instance.saveData.onBatteryBankChangedEvent += HandlerOnBatteryBankChangedEvent;
        GameMode.Instance.onAddSecretBox += HandlerOnCardPicked;

        // More than three boxes per game swaps the three-slot container for the four-slot one.
        if (GameMode.Instance.maxBoxInGame > 3)
        {
            cont3.SetActive(false);
            cont4.SetActive(true);
        }
    }

    private void OnDisable()
    {
        GameMode.Instance.onAddSecretBox -= HandlerOnCardPicked;
        Blackboard.Instance.saveData.onBatteryBankChangedEvent -= HandlerOnBatteryBankChangedEvent;
    }
    void Start()
    {
        _currentTime = _timeToStart;
        _backgroundAlfa = background.color.a;
    }

    // Update is called once per frame
    void Update()
    {
        // Rewritten every frame as relative coin items plus stored battery cells, so the battery
        // event's text lasts only until the next Update.
        coinsText.text = (GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Relative) + Blackboard.Instance.saveData.batteryCells).ToString();
        if (Input.GetKeyDown(KeyCode.P))
        {
            if (!popUpPause.gameObject.activeInHierarchy)
            {
                popUpPause.Open();
            }
            else
            {
                popUpPause.Close();
                _resumeGame = true;
                isPlaying = true;
            }
        }

        if (_resumeGame)
        {
            Debug.LogWarning("ACTIVANDO PAUSA");
            CountDownTimer();
        }
    }
    void HandlerOnCardPicked(int _count)
    {
    }

    void HandlerOnBatteryBankChangedEvent(int _currentBatteryBank, int _quantity)
    {
        coinsText.text = _currentBatteryBank.ToString();
    }

    public void CountDownTimer()
    {
        _countDownActivated = true;
        if (_countDownActivated)
        {
            // The pause button ignores clicks while the countdown runs and is re-enabled at zero.
            buttonPause.raycastTarget = false;
            _countDownActivated = false;
            timerText.gameObject.SetActive(true);
        }

        timerText.text = GetFloatFormated(_currentTime);
        float _alfa = background.color.a;
        // Unscaled time is needed because timeScale is 0 while paused. Alpha drops by 10 per
        // second, so a full alpha of 1 is gone in about a tenth of a second.
        Color32 colorBackground = new Color(background.color.r, background.color.g, background.color.b, (_alfa - Time.unscaledDeltaTime * 10));
        background.color = colorBackground;
        if (_currentTime <= 0)
        {
            Time.timeScale = 1;
            _resumeGame = false;
            isPlaying = false;
            _currentTime = _timeToStart;
            buttonPause.raycastTarget = true;
            colorBackground = new Color(background.color.r, background.color.g, background.color.b, 255);
            background.color = colorBackground;

            timerText.gameObject.SetActive(false);
            background.gameObject.SetActive(false);
        }
        // Decrementing after the check means the label first shows "3" and the resume happens on
        // the first frame that begins at or below zero.
        _currentTime -= Time.unscaledDeltaTime;
    }

    private string GetFloatFormated(float _float)
    {
        string _text = _float.ToString(System.Globalization.CultureInfo.InvariantCulture);
        if (_text.Contains("."))
            _text = _text.Substring(0, _text.IndexOf(".") + 2);
        return _text;
    }

    public void ActiveResumeGame()
    {
        // Flips on every call and starts true, so the first call only shows the background at its
        // saved alpha and the second starts the countdown. Calls alternate in that way after that.
        _activeCounter = !_activeCounter;
        background.gameObject.SetActive(true);
        background.color = new Color(background.color.r, background.color.g, background.color.b, _backgroundAlfa);
        if (_activeCounter)
        {
            _resumeGame = true;
            isPlaying = true;
            GameAnalytics.NewDesignEvent("Game:Resume");


        }
    }
}
