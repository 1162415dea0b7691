/*
 * Turns presses and releases of the left mouse button into raycasts from the camera on this
 * object. A press is sent to a SpriteBorderButton on the hit collider, and a release to a
 * SpriteButton.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	public class TouchCollision
	{
		public Collider collider;
		public Vector3 point;
		public Vector3 screenPosition;
	}

	public delegate void TouchHandler(TouchCollision _collisionInfo);

	public bool ignoreInput;
	/// <summary>
	/// -1 sets every bit, so by default the ray can hit all layers.
	/// </summary>
	public LayerMask layerMask = -1;

	private Camera hudCamera;

	private void Awake()
	{
		this.hudCamera = this.GetComponent<Camera>();
	}

	private void Update()
	{
		bool down = Input.GetMouseButtonDown(0);
		// Only frames with a press or a release go on; when both happen in the same frame, only
		// the press is handled.
		if (this.ignoreInput || (!down && !Input.GetMouseButtonUp(0)))
			return;
		RaycastHit hit;
		if (!Physics.Raycast(this.hudCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, this.layerMask))
			return;
		TouchCollision touch = new TouchCollision { collider = hit.collider, point = hit.point, screenPosition = Input.mousePosition };
		if (down)
		{
			SpriteBorderButton button = hit.collider.GetComponent<SpriteBorderButton>();
			if (button != null)
				button.Touch(touch);
		}
		else
		{
			SpriteButton button = hit.collider.GetComponent<SpriteButton>();
			if (button != null)
				button.TouchUp(touch);
		}
	}
}
