/*
 * On enable, logs a game-end event, then opens the cards popup if any box was picked, otherwise
 * level-up.
 */
using UnityEngine;
using GameAnalyticsSDK;
public class GameOverCanvas : MonoBehaviour {

    public PopUpController Cards;
    public PopUpController LevelUp;

    void OnEnable()
    {
        GameAnalytics.NewDesignEvent("Game:End");
        if (GameMode.Instance.GetBoxPicked() > 0)
        {
            Cards.Open();
        }
        else
        {
            LevelUp.Open();
        }
    }
}
