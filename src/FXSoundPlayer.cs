/*
 * Plays its assigned clip as a 2D sound through SoundManager each time the object is enabled, and
 * any clip on request.
 */
using UnityEngine;

public class FXSoundPlayer : MonoBehaviour
{
	public AudioClip soundClip;
	public AudioClip[] clips;

	private void OnEnable()
	{
		if (this.soundClip != null)
		{
			this.PlaySound(this.soundClip);
		}
	}

	public void PlaySound(AudioClip _clip)
	{
		SoundManager.Instance.Play2DSound(_clip);
	}
}
