/*
 * Raises onTouchUp with the given touch collision when any handler is subscribed.
 */
using UnityEngine;

public class SpriteButton : MonoBehaviour
{
	public event InputManager.TouchHandler onTouchUp;

	internal void TouchUp(InputManager.TouchCollision _collisionInfo)
	{
		if (this.onTouchUp != null)
			this.onTouchUp(_collisionInfo);
	}
}
