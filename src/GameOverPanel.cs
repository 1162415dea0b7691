/*
 * Base game-over panel whose Open marks it as opened and activates its GameObject.
 */
using UnityEngine;

public class GameOverPanel : MonoBehaviour
{
	protected bool opened;

	public virtual void Open(bool _forceRefresh = false)
	{
		this.opened = true;
		base.gameObject.SetActive(true);
	}
}
