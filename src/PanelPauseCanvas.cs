/*
 * Pause panel: Open fills in coins, distance and best distance, shows the panel and freezes the
 * game with Time.timeScale 0. Close only hides it; time is restored by MoneyPauseGamePlay's
 * countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelPauseCanvas : MonoBehaviour
{

    public static PanelPauseCanvas instance;

    public Text timerText;
    public Text moneyInfo;
    public Text metersInfo;
    public Text bestMeters;

    public Image background;
    public Image buttonPause;

    public Text canvasNumber;

    private bool _countDownActivated = false;
    private float _currentTime;
    private bool _resumeGame = true;
    float _timeToStart = 3;
    float _divisor = Mathf.Pow(10, 6);
    // Use this for initialization

    private void OnEnable()
    {
        // Keeps the coin label live while the panel is enabled.
        Blackboard.Instance.saveData.onBatteryBankChangedEvent += HandlerOnBatteryBankChangedEvent;
    }

    private void OnDisable()
    {
        Blackboard.Instance.saveData.onBatteryBankChangedEvent -= HandlerOnBatteryBankChangedEvent;

    }

    void Start()
    {
        // Assigned in Start, so it stays null until this object has been enabled once.
        instance = this;
        _currentTime = _timeToStart;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Open()
    {
        moneyInfo.text = (GameMode.Instance.GetPowerItems(GameMode.COIN_TYPE.Total)).ToString();
        var distance = Mathf.Floor(GameMode.Instance.GetDistance());
        var bestDistance = Mathf.Round(Blackboard.Instance.saveData.bestRecord);
        metersInfo.text = distance.ToString();
        // Shows whichever is larger. For example, distance 120.7 floors to 120 and best 119.6
        // rounds to 120; since 120 <= 120, the current distance is shown.
        bestMeters.text = (bestDistance <= distance) ? distance.ToString() : bestDistance.ToString();

        gameObject.SetActive(true);
        _resumeGame = false;
        timerText.text = "PAUSED";
        Time.timeScale = 0;
        GameHud.Instance.DisableAllPasiveArrows();
        // Zero alpha hides the number without deactivating its object.
        canvasNumber.color = new Color(0f,0f,0f,0f);
    }

    public void Close()
    {
        _resumeGame = true;
        gameObject.SetActive(false);
    }

    void HandlerOnBatteryBankChangedEvent(int _currentBatteryBank, int _quantity)
    {
        moneyInfo.text = _currentBatteryBank.ToString();
    }
}
