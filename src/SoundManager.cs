/*
 * Plays one-shot sound effects. Awake stores the first instance in the static Instance and makes
 * sure an AudioSource sits on the same object. Play2DSound plays through that source, after a
 * WaitForSeconds coroutine when a delay is given, while Play3DSound plays through a source the
 * caller passes in. Every path ends in Play, which skips a null clip or a saved sound volume of
 * zero or less, and otherwise scales the volume by that saved value.
 */
using System.Collections;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public static SoundManager Instance;

	private AudioSource source;

	void Awake()
	{
		if (Instance == null)
			Instance = this;
		this.source = this.GetComponent<AudioSource>();
		if (this.source == null)
			this.source = this.gameObject.AddComponent<AudioSource>();
	}

	public void Play2DSound(AudioClip _clip, float _volume = 1f, float _delay = 0f, float _pitch = 1f)
	{
		if (_delay > 0f)
			this.StartCoroutine(this.PlayDelayed(_clip, _volume, _delay, _pitch));
		else
			this.Play(this.source, _clip, _volume, _pitch);
	}

	public void Play3DSound(AudioClip _clip, AudioSource _source)
	{
		this.Play(_source, _clip, 1f, _source.pitch);
	}

	private IEnumerator PlayDelayed(AudioClip _clip, float _volume, float _delay, float _pitch)
	{
		yield return new WaitForSeconds(_delay);
		this.Play(this.source, _clip, _volume, _pitch);
	}

	private void Play(AudioSource _source, AudioClip _clip, float _volume, float _pitch)
	{
		float soundVolume = Blackboard.Instance.saveData.soundVolume;
		if (_clip == null || soundVolume <= 0f)
			return;
		_source.pitch = _pitch;
		_source.PlayOneShot(_clip, _volume * soundVolume);
	}
}
