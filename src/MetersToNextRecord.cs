/*
 * Shows the saved best distance outside normal play and the distance still left to beat it during
 * a run. Once the run passes the record, it switches to the current distance and plays a one-time
 * pulse, sound and recolour.
 */
using UnityEngine;
using System.Collections;

public class MetersToNextRecord : MonoBehaviour {


    public BravoText metersTitle;
    public BravoText metersValue;
    public Color textColor;
    public Color newRecordColor;
    public bool changeColor;
    public bool disableIfNoRecord;
    public Transform movableNode;
    public AudioClip newRecordSound;
    bool newRecord;

    void Start()
    {
        metersTitle.SetColor(textColor);
        metersValue.SetColor(textColor);

        // With no record saved and disableIfNoRecord set, the widget deactivates its own object.
        if (Blackboard.Instance.saveData.bestRecord == 0 && disableIfNoRecord){
            gameObject.SetActive(false);
        }
    }

	void Update () {
        float meters = 0;
        // In the Normal state the best record is shown as is; otherwise the remainder, e.g. best
        // 500 and distance 320 gives 180.
        if (GameMode.Instance.gameState == GameMode.GAME_STATE.Normal)
            meters = Blackboard.Instance.saveData.bestRecord;
        else
            meters = Blackboard.Instance.saveData.bestRecord - GameMode.Instance.GetDistance();

        metersValue.SetText(GetFloatFormated(meters));

        if (GameMode.Instance.GetDistance() > Blackboard.Instance.saveData.bestRecord)
        {
            metersValue.SetText(GetFloatFormated(GameMode.Instance.GetDistance()));
            // newRecord is never cleared in this class, so the celebration coroutine starts once
            // per component lifetime.
            if (!newRecord)
            {
                newRecord = true;
                StartCoroutine(ShowNewRecord());
            }
        }
        else
            metersValue.SetText(GetFloatFormated(meters));
	}

    IEnumerator ShowNewRecord(){
        metersTitle.SetColor(newRecordColor);
        metersValue.SetColor(newRecordColor);
        metersValue.SetText(GetFloatFormated(GameMode.Instance.GetDistance()));
        metersTitle.SetKey("NEW_HIGHSCORE");
        var scaleTween =new TweenConfig().scale(Vector3.one * 1.2f);
        scaleTween.setIterations(2);
        scaleTween.loopType = LoopType.PingPong;
        Go.to(movableNode,0.15f,scaleTween);
        SoundManager.Instance.Play2DSound(newRecordSound);
        // 0.3 s covers the two 0.15 s ping-pong legs of the scale tween before the colours revert.
        yield return new WaitForSeconds(0.3f);
        if (!changeColor)
        {
            metersTitle.SetColor(textColor);
            metersValue.SetColor(textColor);
        }
    }

    private string GetFloatFormated(float _float)
    {
        // Drops the fraction without rounding: 123.9 gives "123", -0.5 gives "-0".
        string _text = _float.ToString(System.Globalization.CultureInfo.InvariantCulture);
        if (_text.Contains("."))
            _text = _text.Substring(0, _text.IndexOf("."));
        return _text;
    }
}
