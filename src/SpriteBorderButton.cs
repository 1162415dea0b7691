/*
 * Raises onTouch with the touch collision info when any handler is subscribed.
 */
using UnityEngine;

public class SpriteBorderButton : MonoBehaviour
{
	public event InputManager.TouchHandler onTouch;

	internal void Touch(InputManager.TouchCollision _collisionInfo)
	{
		if (this.onTouch != null)
			this.onTouch(_collisionInfo);
	}
}
