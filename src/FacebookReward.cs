/*
 * Grants coins when a Facebook login or share dialog succeeds after the player touches the reward
 * button. The touch subscribes the handlers for the chosen action, and OkHandler or
 * DialogDidNotCompleted removes them again. A one-time reward stores rewardId in PlayerPrefs and
 * hides itself, so it cannot be claimed twice.
 */
using UnityEngine;
using System;
using Prime31;

public class FacebookReward : MonoBehaviour {

public SpriteBorderButton buttonOpenDialog;
	public enum ACTION_TO_REWARD{
		LOGIN,
		DIALOG
	}

	public RunbotSaveGame.COIN_TYPES coinType;
	public int quantity;
	public string rewardId;
	public bool oneTime;
	public BravoText coinsText;

	public ACTION_TO_REWARD rewardType = ACTION_TO_REWARD.LOGIN;

	void Awake() {
		if (coinsText != null) {
			coinsText.SetColor(Color.green);
			coinsText.SetText(string.Format("+{0}", quantity));
		}
	}

	void OnEnable(){
		// A one-time reward that was already claimed is hidden without subscribing. The OnDisable
		// that follows removes a handler that was never added, which has no effect.
		if (oneTime && PlayerPrefs.HasKey(rewardId)) {
			gameObject.SetActive(false);
		}else{
			buttonOpenDialog.onTouch += DialogOpenedHandler;
		}
	}
	
	void OnDisable(){
		buttonOpenDialog.onTouch -= DialogOpenedHandler;
	}

	void OnDestroy(){
		// Clears every plugin subscription whatever rewardType is, so the static events stop
		// referring to this destroyed component.
		FacebookManager.shareDialogSucceededEvent -= OkHandler;
		FacebookManager.shareDialogFailedEvent -= DialogDidNotCompletedError;
		FacebookManager.sessionOpenedEvent -= LoginOkHandler;
		FacebookManager.loginFailedEvent -= DialogDidNotCompletedError;
	}

	/// <summary>
	/// The plugin events are subscribed only on touch, once however often it is touched, and removed
	/// again on success or failure, or when the reward is destroyed.
	/// </summary>
	void DialogOpenedHandler(InputManager.TouchCollision _collisionInfo){
		if(rewardType == ACTION_TO_REWARD.DIALOG){
			FacebookManager.shareDialogSucceededEvent -= OkHandler;
			FacebookManager.shareDialogFailedEvent -= DialogDidNotCompletedError;
			FacebookManager.shareDialogSucceededEvent += OkHandler;
			FacebookManager.shareDialogFailedEvent += DialogDidNotCompletedError;
		}else if(rewardType == ACTION_TO_REWARD.LOGIN){
			FacebookManager.sessionOpenedEvent -= LoginOkHandler;
			FacebookManager.loginFailedEvent -= DialogDidNotCompletedError;
			FacebookManager.sessionOpenedEvent += LoginOkHandler;
			FacebookManager.loginFailedEvent += DialogDidNotCompletedError;
		}
	}

	public void LoginOkHandler(){
		FacebookManager.sessionOpenedEvent -= LoginOkHandler;
		// Login success has no URL to pass, so OkHandler receives String.Empty.
		OkHandler(String.Empty);
	}

	/// <summary>
	/// Its string parameter lets it subscribe directly to the share success event.
	/// </summary>
	public void OkHandler(string _url = ""){
		if(rewardType == ACTION_TO_REWARD.DIALOG){
			FacebookManager.shareDialogSucceededEvent -= OkHandler;
			FacebookManager.shareDialogFailedEvent -= DialogDidNotCompletedError;
		}else if(rewardType == ACTION_TO_REWARD.LOGIN){
			FacebookManager.sessionOpenedEvent -= LoginOkHandler;
			FacebookManager.loginFailedEvent -= DialogDidNotCompletedError;
		}
		Debug.Log("[FACEBOOK] Dialog OK, reward: "+coinType+" Quantity: "+quantity);
		if (oneTime && !PlayerPrefs.HasKey(rewardId)) {
			Blackboard.Instance.saveData.SetBankData (coinType, quantity);
			// Later checks only test whether the key exists, so the stored value is never read.
			PlayerPrefs.SetString (rewardId, "whatever");
			gameObject.SetActive (false);
		} else if (!oneTime) {
			Blackboard.Instance.saveData.SetBankData (coinType, quantity);		
		}
	}

	public void DialogDidNotCompleted(){
		Debug.Log("[FACEBOOK] Dialog did not completed");
		if(rewardType == ACTION_TO_REWARD.DIALOG){
			FacebookManager.shareDialogSucceededEvent -= OkHandler;
			FacebookManager.shareDialogFailedEvent -= DialogDidNotCompletedError;
		}else if(rewardType == ACTION_TO_REWARD.LOGIN){
			FacebookManager.sessionOpenedEvent -= LoginOkHandler;
			FacebookManager.loginFailedEvent -= DialogDidNotCompletedError;
		}
	}

	/// <summary>
	/// Adapts the failure events, which pass a P31Error, to DialogDidNotCompleted and logs the
	/// error.
	/// </summary>
	public void DialogDidNotCompletedError (P31Error _error){ 
		DialogDidNotCompleted();
		Debug.LogError("[FACEBOOK] Error with dialog: "+_error);
	}
}
