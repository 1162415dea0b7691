/*
 * Keeps a static flag that turns true when a Prime31 Facebook session opens and resets on Awake;
 * the handler is attached only while the component is enabled.
 */
using Prime31;
using UnityEngine;

public class BravoFacebookManager : MonoBehaviour
{
	public static bool IsLogged;

	void Awake()
	{
		IsLogged = false;
	}

	void OnEnable()
	{
		FacebookManager.sessionOpenedEvent += this.OnSessionOpened;
	}

	void OnDisable()
	{
		FacebookManager.sessionOpenedEvent -= this.OnSessionOpened;
	}

	private void OnSessionOpened()
	{
		IsLogged = true;
	}
}
