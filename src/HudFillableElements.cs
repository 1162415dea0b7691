using UnityEngine;

public class HudFillableElements : MonoBehaviour {

	public exSprite[] charges;

	//Determina el color cuando esta activado
	public Color enabledColor;
	//Determina el color cuando esta desactivado
	public Color disabledColor;
	//Determina el color cuando no esta disponible
	public Color notAvailibleColor;

	//Determina si se deben mostrar los charges que no podran llenarse o no
	public bool showNotAvailibles;

	//Determina la textura del icono cuando esta vacio, si es null no lo cambia
	public Texture2D textureIfEmpty;

	//Determina la textura del icono cuando esta cargado
	public Texture2D textureIfFilled;



	private int availibleCharges;
	private int maxCharges;

	TweenConfig enableTweenConfig = new TweenConfig ().scale (Vector3.one * 1.2f, false);
	TweenConfig disableTweenConfig = new TweenConfig ().scale (Vector3.one * 0.8f, false);

	void Awake(){
		enableTweenConfig.loopType = LoopType.PingPong;
		enableTweenConfig.setIterations (2);
		disableTweenConfig.loopType = LoopType.PingPong;
		disableTweenConfig.setIterations (2);
	}

	public void Initialize(int _maxCharges, int _charges){
		availibleCharges = _charges;
		maxCharges = _maxCharges;
		for (int i = _maxCharges; i < charges.Length; i++) {
			if (!showNotAvailibles)
				charges[i].gameObject.SetActive (false);
			else
				charges [i].color = notAvailibleColor;
		}
		for (int i = 0; i < maxCharges; i++) {
			if (i < _charges)
				EnableEffect (charges [i]);
			else
				DisableEffect (charges [i]);
		}
	}

	public void UpdateCharges(int _quantity){
		if (availibleCharges + _quantity > maxCharges || availibleCharges + _quantity < 0)
			return;
		if (_quantity > 0) {
			for (int i = availibleCharges; i < availibleCharges + _quantity; i++) {
				EnableEffect (charges [i]);
			}
		} else if (_quantity < 0) {
			for (int i = availibleCharges - 1; i > availibleCharges - 1 + _quantity; i--) {
				DisableEffect (charges [i]);
			}
		}
		availibleCharges += _quantity;
	}

	private void EnableEffect(exSprite _charge){
		if (textureIfFilled != null) {
			_charge.SetSprite (_charge.atlas, _charge.atlas.GetIndexByName (textureIfFilled.name));
		}
		_charge.color = enabledColor;
		_charge.transform.localScale = Vector3.one;
		Go.to (_charge.transform, 0.2f, enableTweenConfig);
	}
	private void DisableEffect(exSprite _charge){
		if (textureIfEmpty != null) {
			_charge.SetSprite (_charge.atlas, _charge.atlas.GetIndexByName (textureIfEmpty.name));
		}
		_charge.color = disabledColor;
		_charge.transform.localScale = Vector3.one;
		Go.to (_charge.transform, 0.2f, disableTweenConfig);
	}
}
