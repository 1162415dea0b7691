/*
 * Exposes the most recently awakened HUD through a static Instance, cleared when it is destroyed,
 * and shows or hides four directional arrow objects on request.
 */
using UnityEngine;

public class GameHud : MonoBehaviour
{
	public SpriteButton shield;

	public GameObject pasiveLeftArrow;

	public GameObject pasiveRightArrow;

	public GameObject pasiveUpArrow;

	public GameObject pasiveDownArrow;

	public static GameHud Instance
	{
		get;
		protected set;
	}

	private void OnDestroy()
	{
		GameHud.Instance = null;
	}

	private void Awake()
	{
		GameHud.Instance = this;
	}

	public void TogglePasiveLeft(bool _enable)
	{
		this.pasiveLeftArrow.SetActive(_enable);
	}

	public void TogglePasiveRight(bool _enable)
	{
		this.pasiveRightArrow.SetActive(_enable);
	}

	public void TogglePasiveUp(bool _enable)
	{
		this.pasiveUpArrow.SetActive(_enable);
	}

	public void TogglePasiveDown(bool _enable)
	{
		this.pasiveDownArrow.SetActive(_enable);
	}

	public void DisableAllPasiveArrows()
	{
		// The arrow fields are already GameObjects, so .gameObject returns the same object, and
		// all four are hidden.
		this.pasiveLeftArrow.gameObject.SetActive(false);
		this.pasiveRightArrow.gameObject.SetActive(false);
		this.pasiveUpArrow.gameObject.SetActive(false);
		this.pasiveDownArrow.gameObject.SetActive(false);
	}
}
