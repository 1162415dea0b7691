/*
 * Shows a shield button's cooldown. DisableShieldButton hides the icon and collider and turns this
 * component on, so Update counts down and prints the time. At zero, Enable restores the button and
 * turns the component off again. Meanwhile a tween fades the background back in over the cooldown.
 */
using UnityEngine;

public class HudShield : MonoBehaviour {

	public BravoText timeText;
	public GameObject shieldIcon;
    public exSprite background;
    private float timeCounter;
    private float originalBackgroundAlpha;
    private float alpha;

    /// <summary>
    /// The tween in Disable drives this property by its name as a string, so renaming it breaks the
    /// fade.
    /// </summary>
    public float Alpha{
        get{ return this.alpha;}
        set
        {
            this.alpha = value;
            ChangeBackgroundAlpha(this.alpha);
        }
    }

    void Awake(){
        originalBackgroundAlpha = background.color.a;
    }
    public void DisableShieldButton(float _counter){
		timeCounter = _counter;
		Disable();
	}

	void Update(){
		if (timeCounter <= 0)			//Si se termina el cool down
			Enable ();
		timeText.SetText (GetSecondsString(timeCounter));
		timeCounter -= Time.deltaTime;
	}

	void Enable(){
		enabled = false;
		timeText.gameObject.SetActive (false);
		shieldIcon.gameObject.SetActive (true);
		GetComponent<BoxCollider> ().enabled = true;
	}

	void Disable(){
		enabled = true;
		timeText.gameObject.SetActive (true);
		shieldIcon.gameObject.SetActive (false);
		GetComponent<BoxCollider> ().enabled = false;

        ChangeBackgroundAlpha(0);

        Go.to(this, timeCounter, new TweenConfig().floatProp("Alpha", originalBackgroundAlpha));
	}

	public string GetSecondsString(float _time){
		// Truncates to one decimal without rounding: 2.37 gives "2.3", while a whole 2 has no dot
		// and stays "2".
		string _text = _time.ToString (System.Globalization.CultureInfo.InvariantCulture);
		if(_text.Contains ("."))
			_text = _text.Substring (0,_text.IndexOf (".") + 2);
		return _text;
	}

    private void ChangeBackgroundAlpha(float _newValue)
    {
        Color color = this.background.color;
        this.background.color = new Color(color.r, color.g, color.b, _newValue);
    }


}
