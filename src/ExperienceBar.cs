/*
 * Sizes a bordered sprite as an experience bar and emits a particle burst at its edge whenever the
 * fill grows.
 */
using UnityEngine;

public class ExperienceBar : MonoBehaviour
{
	public exSpriteBorder spriteBorder;

	public Transform particleEffect;

	public Transform LevelUp;

	private float originalWidth;

	private ParticleSystem particleEffectCache;

	/// <summary>
	/// Because this starts at 1, the first SetPercentage call, clamped to at most 1, never emits.
	/// </summary>
	private float oldPercentage = 1f;

	private void Awake()
	{
		this.Initialize();
		this.particleEffect.gameObject.SetActive(false);
	}

	private void Initialize()
	{
		// This runs only while no particle system is cached, so originalWidth is captured once.
		if (this.particleEffectCache == null)
		{
			this.originalWidth = this.spriteBorder.width;
			if (this.spriteBorder != null)
			{
				this.particleEffect.position = this.spriteBorder.transform.position - Vector3.forward;
				this.particleEffectCache = this.particleEffect.GetComponent<ParticleSystem>();
			}
		}
	}

	public void SetPercentage(float _percentage)
	{
		_percentage = Mathf.Clamp01(_percentage);
		if (this.particleEffectCache == null)
		{
			this.Initialize();
		}
		this.spriteBorder.width = _percentage * this.originalWidth;
		if (_percentage > this.oldPercentage)
		{
			this.particleEffect.gameObject.SetActive(true);
			// The burst sits 10 units short of the filled edge: 0.5 of a 200-wide bar at x scale 1
			// lands 90 units right of the bar's origin.
			this.particleEffect.position = this.spriteBorder.transform.position - Vector3.forward + Vector3.right * _percentage * this.originalWidth * this.spriteBorder.scale.x - Vector3.right * 10f;
			this.particleEffectCache.Emit(4);
		}
		else
		{
			this.particleEffect.gameObject.SetActive(false);
		}
		this.oldPercentage = _percentage;
	}
}
