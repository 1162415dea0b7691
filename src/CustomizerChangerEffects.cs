/*
 * Drives the particle and sound effects of a changer sequence. HitFloor shows the floor impact,
 * starts a repeating spark loop, plays a sound and raises HitFloorEvent, while the other public
 * methods switch the remaining effects. The spark loop ends only through StopAllCoroutines in
 * StopChangingParticles.
 */
using UnityEngine;
using System.Collections;

public class CustomizerChangerEffects : MonoBehaviour {

	public delegate void CustomizerChangerHandler();

	public event CustomizerChangerHandler HitFloorEvent;

	public GameObject hitFloor;
	public GameObject enableCustomizer;
	public ParticleSystem sparks;
	public Transform[] sparksSpawnPoints;
	public GameObject upParticles;
	public AudioClip touchFloorAudio;

	public void Awake(){
		hitFloor.SetActive(false);
		enableCustomizer.SetActive(false);
	}

	public void HitFloor(){
		hitFloor.SetActive(true);
		hitFloor.GetComponent<ParticleSystem>().Play();

		StartCoroutine(StartSparksEmission());

		SoundManager.Instance.Play2DSound(touchFloorAudio);

		if(HitFloorEvent != null){
			HitFloorEvent();
		}
	}

	public void StartParticles(){
		enableCustomizer.SetActive(true);
		enableCustomizer.GetComponent<ParticleSystem>().Play();
		upParticles.GetComponent<ParticleSystem>().Stop();
	}

	/// <summary>
	/// Each pass waits 0.1 to 0.8 seconds, moves the sparks to a random spawn point and then starts
	/// itself again. sparksSpawnPoints needs at least one entry.
	/// </summary>
	IEnumerator StartSparksEmission(){
		yield return new WaitForSeconds(Random.Range(0.1f, 0.8f));
		
		sparks.transform.position = sparksSpawnPoints[Random.Range(0, sparksSpawnPoints.Length)].position;

		yield return new WaitForEndOfFrame(); // IMPORTANT! Don't enable others than sparks after random position to avoid flickering.

		sparks.Play();

		StartCoroutine(StartSparksEmission());
	}

	public void StopChangingParticles(){
		StopAllCoroutines();
		upParticles.GetComponent<ParticleSystem>().Play();
	}

	public void StopUpParticles(){
		upParticles.GetComponent<ParticleSystem>().Stop();
		enableCustomizer.GetComponent<ParticleSystem>().Stop();

		// Samples the out clip at its full length, which snaps the object straight to the clip's
		// final pose.
		GetComponent<Animation>().GetClip("CustomizerChangerOut").SampleAnimation(gameObject, GetComponent<Animation>()["CustomizerChangerOut"].length);
	}
}
