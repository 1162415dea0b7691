/*
 * Swaps a UI Image between two assigned sprites, on this object or on a given one. It logs an
 * error and changes nothing if the Image or either sprite is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonEffects : MonoBehaviour
{
	public Sprite image1;

	public Sprite image2;

	private Image _buttonComponent;

	public void ChangeButtonImage()
	{
		if (base.gameObject.GetComponent<Image>())
		{
			this._buttonComponent = base.gameObject.GetComponent<Image>();
		}
		else
		{
			Debug.LogError("ERROR: ASSIGN THE IMAGE UI COMPONENT TO YOUR OBJECT");
			return;
		}
		if (this.image1 == null || this.image2 == null)
		{
			Debug.LogError("ERROR: ONE OR MORE IMAGE ARE NULL, PLEASE ASSIGN TWO IMAGES TO USE THIS FUNCTION");
		}
		else
		{
			// Any sprite other than image1, including none, is replaced by image1, and only image1
			// switches to image2.
			this._buttonComponent.sprite = (this._buttonComponent.sprite == this.image1) ? this.image2 : this.image1;
		}
	}

	public void ChangeButtonImage(GameObject _button)
	{
		if (_button != null && _button.GetComponent<Image>())
		{
			// The passed object's Image replaces the cached component, so each call works on the
			// object passed last.
			this._buttonComponent = _button.GetComponent<Image>();
		}
		else
		{
			Debug.LogError("ERROR: ASSIGN THE IMAGE UI COMPONENT TO YOUR OBJECT");
			return;
		}
		if (this.image1 == null || this.image2 == null)
		{
			Debug.LogError("ERROR: ONE OR MORE IMAGE ARE NULL, PLEASE ASSIGN TWO IMAGES TO USE THIS FUNCTION");
		}
		else
		{
			this._buttonComponent.sprite = (this._buttonComponent.sprite == this.image1) ? this.image2 : this.image1;
		}
	}
}
