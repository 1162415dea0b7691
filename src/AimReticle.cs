/*
 * Keeps a reticle facing the main camera, pulsing its scale and pinned to a target's position.
 * SetTargetToFollow hooks the target's LifeModule OnKilled event. A kill or the target going
 * inactive both lead to UnTarget, which deactivates the reticle, and OnDisable then unhooks the
 * event.
 */
using UnityEngine;

public class AimReticle : MonoBehaviour
{
	private Transform cameraTransform;

	private Transform myTransform;

	private Vector3 originalScale;

	private bool scaleUp;

	private LifeModule lifeModule;

	private Transform targetToFollow;

	public float pulseSpeed = 10f;

	public float minScaleMultiplier = 0.5f;

	private void Awake()
	{
		// Camera.main is read once here, so the reticle keeps facing whichever camera was main at
		// Awake.
		this.cameraTransform = Camera.main.transform;
		this.myTransform = base.transform;
		this.originalScale = this.myTransform.localScale;
	}

	private void Update()
	{
		this.myTransform.LookAt(this.cameraTransform.position, -Vector3.up);
		if (this.targetToFollow != null && !this.targetToFollow.gameObject.activeInHierarchy)
		{
			this.UnTarget();
		}
		// Only scale.x drives the pulse. At or above the original it starts shrinking toward zero,
		// and at or below originalScale.x * minScaleMultiplier it grows back; with originalScale.x
		// 1 and the default 0.5, that limit is 0.5.
		if (this.myTransform.localScale.x >= this.originalScale.x)
		{
			this.scaleUp = false;
		}
		if (this.myTransform.localScale.x <= this.originalScale.x * this.minScaleMultiplier)
		{
			this.scaleUp = true;
		}
		if (this.scaleUp)
		{
			this.myTransform.localScale = Vector3.MoveTowards(this.myTransform.localScale, this.originalScale, Time.deltaTime * this.pulseSpeed);
		}
		else
		{
			this.myTransform.localScale = Vector3.MoveTowards(this.myTransform.localScale, Vector3.zero, Time.deltaTime * this.pulseSpeed);
		}
		if (this.targetToFollow != null)
		{
			this.myTransform.position = this.targetToFollow.position;
		}
	}

	public void SetTargetToFollow(Transform _targetToFollow)
	{
		this.targetToFollow = _targetToFollow;
		this.myTransform.position = _targetToFollow.position;
		this.lifeModule = this.targetToFollow.GetComponent<LifeModule>();
		if (this.lifeModule != null)
		{
			this.lifeModule.OnKilled += this.TargetKilled;
		}
	}

	public void UnTarget()
	{
		this.targetToFollow = null;
		this.myTransform.parent = null;
		base.gameObject.SetActive(false);
	}

	private void TargetKilled(GameObject _whoHasDied)
	{
		this.UnTarget();
	}

	private void OnDisable()
	{
		if (this.lifeModule != null)
		{
			this.lifeModule.OnKilled -= this.TargetKilled;
		}
	}
}
