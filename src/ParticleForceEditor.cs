/*
 * Moves a particle system to a given position and, after starting it, emits a burst of
 * absortionParticles particles, 30 by default.
 */
using UnityEngine;

public class ParticleForceEditor : MonoBehaviour
{
	public int absortionParticles = 30;

	private ParticleSystem particles;

	private void Awake()
	{
		this.particles = base.GetComponent<ParticleSystem>();
	}

	public void SetOriginByTransform(Vector3 _position)
	{
		base.transform.position = _position;
	}

	public void AbsortionParticlesHandler()
	{
		this.particles.Play();
		this.particles.Emit(this.absortionParticles);
	}
}
