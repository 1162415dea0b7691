/*
 * Plays spark particles, a light animation and a 3D sound for soldering, and a mechanical sound at
 * a random pitch between 0.8 and 1.4 on the arm's own AudioSource.
 */
using UnityEngine;

public class MehcanicalArms : MonoBehaviour {

	public ParticleSystem sparks;
	public AudioClip sparksSound, mechanicSounds;
	public GameObject sparkLight;

	public void  StartSoldering() {
		sparks.Play ();
		sparkLight.GetComponent<Animation> ().Play ();
		SoundManager.Instance.Play3DSound (sparksSound, GetComponent<AudioSource>());
	}

	public void MechanicMovement() {
		GetComponent<AudioSource> ().pitch = Random.Range (0.8f,1.4f);
		SoundManager.Instance.Play3DSound (mechanicSounds, GetComponent<AudioSource>());		
	}
}
