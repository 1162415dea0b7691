/*
 * Opens and closes a pop-up by playing named Animator states, and reports the open state to
 * MainMenuCanvas so only one opens at a time. If the current state is unfinished, Open retries
 * every second through _everySecondInvoked. With activeMapBackAndroid set, Close follows the
 * canvas back-key event while the pop-up is enabled.
 */
using UnityEngine;

public class PopUpController : MonoBehaviour {

	public Animator anim;
	public string nameAnimation;
	public string nameAnimationBack;
	public bool activeMapBackAndroid = false;
	
	public void Open() {

		if (MainMenuCanvas.Instance != null && MainMenuCanvas.Instance.popUpActive == true) {
			return;
		}

		// A normalizedTime below 1 means the layer-0 state has not finished its first loop; the
		// first retry comes after 1.1 s, then every 1 s.
		if (anim.GetCurrentAnimatorStateInfo (0).normalizedTime < 1.0f) {
			//Wait for animation to be completed and then do it
			InvokeRepeating("_everySecondInvoked", 1.1f, 1.0f);			
			return;
		}
		
		if (anim != null && string.IsNullOrEmpty(nameAnimation) == false) {
			// Rebind resets the Animator so the named state starts from its first frame.
			anim.Rebind();
			anim.Play (nameAnimation);
		}

		if (MainMenuCanvas.Instance != null) {
			MainMenuCanvas.Instance.PopUpHandle (true);
		}
	}

	void _everySecondInvoked() {

		if (anim.GetCurrentAnimatorStateInfo (0).normalizedTime < 1.0f) {
			return;
		}
		
		if (anim != null && string.IsNullOrEmpty(nameAnimation) == false) {
			anim.Rebind();
			anim.Play (nameAnimation);
		}
		
		if (MainMenuCanvas.Instance != null) {
			MainMenuCanvas.Instance.PopUpHandle (true);
		}

		// The repeat is cancelled only once the pop-up has actually opened.
		this.CancelInvoke ("_everySecondInvoked");

	}

	public void Close() {
		if (anim != null && string.IsNullOrEmpty(nameAnimationBack) == false) {
			anim.Rebind();
			anim.Play (nameAnimationBack);
		}
	}

	
	
	void OnEnable() {
		if (activeMapBackAndroid) {
			MainMenuCanvas.Instance.onBackButtonAndroidPessed += Close;
		}
	}
	
	/// <summary>
	/// Disabling clears popUpActive, so the next pop-up can open even if Close was never called.
	/// </summary>
	void OnDisable() {

		if (MainMenuCanvas.Instance != null) {
			MainMenuCanvas.Instance.PopUpHandle (false);
		}

		if (activeMapBackAndroid) {
			MainMenuCanvas.Instance.onBackButtonAndroidPessed -= Close;
		}
	}

	public void Alternate(GameObject obj)
	{
		obj.SetActive( !obj.activeSelf );
	}
}
