/*
 * Shows a recharge-kit pop-up for an upgrade at level 1 or lower, with a localized description and
 * one matching icon out of five; touching the close button hides it. Initialize activates the
 * object and turns every icon off before turning on the match, and any other upgrade type hides
 * the pop-up again.
 */
using UnityEngine;

public class RechargeItemPopUp : MonoBehaviour {

	public BravoText itemDescription;
	public GameObject reactiveArmor, autoShoot, jetpack, magneticField, autoShield;
	public SpriteBorderButton closeButton;
	
	private void OnEnable()
	{
		// The touch subscription lasts only while the object is active.
		closeButton.onTouch+= Close;
	}
	
	private void OnDisable()
	{
		closeButton.onTouch-= Close;
	}

	public void Initialize (RunbotSaveGame.ROBOT_UPGRADES _upgradeType){
	    // Level 2 or higher returns without showing anything; level 0 or 1 shows the pop-up.
	    if (Blackboard.Instance.saveData.GetUpgradeLevel (_upgradeType) > 1) {
			return;	
		}
		this.gameObject.SetActive (true);
		reactiveArmor.gameObject.SetActive(false);
		autoShoot.gameObject.SetActive(false);
		jetpack.gameObject.SetActive(false);
		magneticField.gameObject.SetActive(false);
		autoShield.gameObject.SetActive(false);
		
		// The [UPGRADE] placeholder is filled with the localized text keyed by the enum name.
		itemDescription.SetKey ("RECHARGE_KIT_DESCRIPTION", new string[]{"[UPGRADE]"}, new string[]{LocalizationManager.getInstance().GetText(_upgradeType.ToString())});


		switch(_upgradeType) {
		case RunbotSaveGame.ROBOT_UPGRADES.DefenseReactiveArmor:
			reactiveArmor.gameObject.SetActive(true);
			break;
		case RunbotSaveGame.ROBOT_UPGRADES.WeaponsAutoTargetMissiles:
			autoShoot.gameObject.SetActive(true);
			break;
		case RunbotSaveGame.ROBOT_UPGRADES.SystemsJetpack:
			jetpack.gameObject.SetActive(true);
			break;
		case RunbotSaveGame.ROBOT_UPGRADES.SystemMagneticField:
			magneticField.gameObject.SetActive(true);
			break;
		case RunbotSaveGame.ROBOT_UPGRADES.DefenseAutoShield:
			autoShield.gameObject.SetActive(true);
			break;
		default:
			this.gameObject.SetActive(false);
			break;
		}
	}
	
	public void Close(InputManager.TouchCollision _touch)
	{
		this.gameObject.SetActive(false);
	}
}
