/*
 * Places this object at a followed transform's position plus a fixed offset each frame, and adds
 * offsetRotation to its rotation.
 */
using UnityEngine;

public class CameraUIPositioner : MonoBehaviour
{
	public Transform transformToFollow;

	public Vector3 offset;

	public Vector4 offsetRotation;

	private void Start()
	{
		Quaternion rotation = base.transform.rotation;
		// The offset is added straight to the quaternion's x, y, z and w components, and
		// SetPosition adds it again on every call, on top of the current rotation.
		rotation.Set(base.transform.rotation.x + this.offsetRotation.x, base.transform.rotation.y + this.offsetRotation.y, base.transform.rotation.z + this.offsetRotation.z, base.transform.rotation.w + this.offsetRotation.w);
		base.transform.rotation = rotation;
	}

	private void Update()
	{
		this.SetPosition();
	}

	public void SetPosition()
	{
		Vector3 position = new Vector3(this.transformToFollow.position.x + this.offset.x, this.transformToFollow.position.y + this.offset.y, this.transformToFollow.position.z + this.offset.z);
		base.transform.position = position;
		Quaternion rotation = base.transform.rotation;
		rotation.Set(base.transform.rotation.x + this.offsetRotation.x, base.transform.rotation.y + this.offsetRotation.y, base.transform.rotation.z + this.offsetRotation.z, base.transform.rotation.w + this.offsetRotation.w);
		base.transform.rotation = rotation;
	}
}
