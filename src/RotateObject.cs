/*
 * Spins a set of transforms around their local up axis while the user drags, starting only when a
 * press ray hits a checked layer, and can later ease them back to the rotations recorded in Awake.
 * RotateObjectToOriginalPosition switches from dragging to that return lerp, and nothing in this
 * script turns manual rotation back on. isDragging exposes the drag flag as it stood before the
 * current frame's input.
 */
using UnityEngine;

/// <summary>
///   <para>Rotates an object applying a constant force, so you can control its angular
/// velocity and torque.</para>
/// </summary>
public class RotateObject : MonoBehaviour
{
    
	public float rotationSpeed = 1f;
	public Camera cameraViewer;
	public LayerMask checkRayCollisionAgainst;
	public Transform[] objectsToRotate;
	private bool enableManualRotation = true;
	private bool enableDrag = false;
	private Quaternion[] originalRotations;
	private float returnToOriginalRotationSpeed = 10;
	
	
	// Point of the last mouse position
	private Vector3 lastMousePosition;
	
	private bool rotateToOriginal;
	public bool isDragging = false;

	
    void Awake()
	{
		if (cameraViewer == null)
		{
			cameraViewer= Camera.main;
			if (cameraViewer == null)
				Debug.LogError("[ERROR] There is no camera to shoot rays from");
		}

		// Rotations are recorded in world space; Update indexes originalRotations with the same
		// index as objectsToRotate, so the array must keep its length.
		originalRotations = new Quaternion[objectsToRotate.Length];
		for (int i = 0; i < objectsToRotate.Length; i++) {
			originalRotations [i] = objectsToRotate [i].transform.rotation;
		
		}
		
	}

    void Update()
    {
		isDragging = enableDrag;
		
		if(rotateToOriginal) {
			for (int i = 0; i < objectsToRotate.Length; i++) {
				// The lerp factor is deltaTime times speed; at 60 fps with speed 10, each frame
				// closes about 17% of the remaining gap.
				objectsToRotate[i].rotation = Quaternion.Lerp(objectsToRotate[i].rotation, originalRotations[i], Time.deltaTime * returnToOriginalRotationSpeed);
			}
		}
		if (!enableManualRotation) {
			return;	
		}
		if (Input.GetMouseButtonDown (0)) {
			
			Ray TapRay = cameraViewer.ScreenPointToRay(Input.mousePosition);
			RaycastHit TapHit;
			
			// A drag starts only when the press hits a collider on checkRayCollisionAgainst within
			// 999999 units.
			if (Physics.Raycast(TapRay, out TapHit, 999999f, checkRayCollisionAgainst))
			{
				enableDrag = true;
				lastMousePosition = Input.mousePosition;
			}
		}
		if (Input.GetMouseButtonUp (0)) {
			enableDrag = false;		
		}
		
		if (enableDrag) {
			
			// Horizontal movement drives the turn with its sign flipped; for example, 20 px to the
			// right at speed 1 with a deltaTime of 0.02 gives -0.4 degrees.
			Vector3 mouseDiference = Input.mousePosition - lastMousePosition;
			foreach(Transform objectToRotate in objectsToRotate) {
				objectToRotate.Rotate (Vector3.up, Time.deltaTime *
				                       rotationSpeed * -mouseDiference.x);
			}
			
		}
		// Updated every frame, so a new drag never starts from a stale position.
		lastMousePosition = Input.mousePosition;
	
    }
	
	public void RotateObjectToOriginalPosition(float _speed){
		rotateToOriginal = true;
		enableManualRotation = false;
		returnToOriginalRotationSpeed = _speed;
		
	}
	
}
