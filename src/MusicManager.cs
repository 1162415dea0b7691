/*
 * Plays the scene's music unless Stop ran first, and mutes it rather than stopping it when the
 * saved music volume is zero, so Blackboard can toggle it live.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	private bool stopped;

	void Start()
	{
		this.UpdateMusicState();
		if (!this.stopped)
			this.GetComponent<AudioSource>().Play();
	}

	public void Stop()
	{
		this.stopped = true;
		this.GetComponent<AudioSource>().Stop();
	}

	public void UpdateMusicState()
	{
		this.GetComponent<AudioSource>().mute = Blackboard.Instance.saveData.musicVolume <= 0f;
	}
}
