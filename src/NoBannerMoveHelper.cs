/*
 * Holds a single public float, quantity, with no behaviour of its own.
 */
using UnityEngine;

public class NoBannerMoveHelper : MonoBehaviour {
	
	public float quantity;
}
