/*
 * Hides its own GameObject when the level-up notice is closed.
 */
using UnityEngine;

public class LevelUpInformer : MonoBehaviour
{
	public void CloseInformer()
	{
		base.gameObject.SetActive(false);
	}
}
