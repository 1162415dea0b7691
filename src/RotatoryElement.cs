/*
 * Rotates by rotationSpeed degrees per second while activateRotation is set; 30 on y makes one
 * full turn in 12 s.
 */
using UnityEngine;

public class RotatoryElement : MonoBehaviour
{
	public bool activateRotation;
	public Vector3 rotationSpeed = new Vector3(0f, 30f, 0f);

	private void Update()
	{
		if (this.activateRotation)
			this.transform.Rotate(this.rotationSpeed * Time.deltaTime);
	}
}
