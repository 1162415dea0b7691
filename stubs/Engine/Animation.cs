// Stand-in for the engine's animation and effects: Animator states, legacy Animation clips, particles and audio.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string name;
		public float normalizedTime;
	}

	public class Animator : Behaviour
	{
		class State { public float length = 1f; public GameObject target; public bool active = true; }
		readonly Dictionary<string, State> states = new Dictionary<string, State>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		State state;
		float elapsed;
		bool stopped, ended;
		public string currentState { get; private set; }

		public void AddState(string name, float length, GameObject target = null, bool active = true)
		{
			states[name] = new State { length = length, target = target, active = active };
		}

		public void Play(string stateName, int layer = -1)
		{
			currentState = stateName;
			// A state name that was never added gets a default one-second state in this stub,
			// unlike Unity, which warns that the state could not be found and plays nothing.
			if (!states.TryGetValue(stateName, out state)) state = new State();
			elapsed = 0f;
			stopped = ended = false;
			if (state.target != null && state.active) state.target.SetActive(true);
		}

		public void Rebind() { currentState = null; state = null; stopped = false; bools.Clear(); }
		public void Stop() { stopped = true; }
		public void SetBool(string name, bool value) { bools[name] = value; }

		/// <summary>
		/// In this stub layerIndex is ignored and the state played last is always reported, while
		/// Unity answers for the requested layer.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			float t = state == null ? 1f : state.length > 0f ? elapsed / state.length : 1f;
			return new AnimatorStateInfo { name = currentState, normalizedTime = t };
		}

		internal override void EngineUpdate(float deltaTime)
		{
			if (state == null || stopped) return;
			elapsed += deltaTime;
			if (!ended && elapsed >= state.length)
			{
				ended = true;
				if (state.target != null && !state.active) state.target.SetActive(false);
			}
		}
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		class Binding { public string path, property; public Type type; public AnimationCurve curve; }
		readonly List<Binding> bindings = new List<Binding>();
		public float length;
		public WrapMode wrapMode;

		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			bindings.Add(new Binding { path = relativePath, type = type, property = propertyName, curve = curve });
			Keyframe[] keys = curve.keys;
			if (keys.Length > 0) length = Math.Max(length, keys[keys.Length - 1].time);
		}

		public void SampleAnimation(GameObject go, float time)
		{
			var vectors = new Dictionary<string, Vector3>();
			var targets = new Dictionary<string, Transform>();
			foreach (Binding b in bindings)
			{
				Transform t = string.IsNullOrEmpty(b.path) ? go.transform : go.transform.Find(b.path);
				if (t == null) continue;
				float v = b.curve.Evaluate(time);
				if (b.type == typeof(GameObject)) { t.gameObject.SetActive(v > 0.5f); continue; }
				int dot = b.property.LastIndexOf('.');
				string prop = b.property.Substring(0, dot), key = b.path + "|" + prop;
				if (!vectors.TryGetValue(key, out Vector3 vec))
					vec = prop == "localPosition" ? t.localPosition : prop == "localScale" ? t.localScale : t.localEulerAngles;
				vec["xyz".IndexOf(b.property[dot + 1])] = v;
				vectors[key] = vec;
				targets[key] = t;
			}
			foreach (var e in vectors)
			{
				Transform t = targets[e.Key];
				string prop = e.Key.Substring(e.Key.IndexOf('|') + 1);
				if (prop == "localPosition") t.localPosition = e.Value;
				else if (prop == "localScale") t.localScale = e.Value;
				else t.localEulerAngles = e.Value;
			}
		}
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public float length => clip.length;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		AnimationState playing;
		public AnimationClip clip;

		public AnimationState this[string name] { get { states.TryGetValue(name, out AnimationState s); return s; } }
		public bool isPlaying => playing != null;
		public bool IsPlaying(string name) => playing != null && playing.name == name;
		public AnimationClip GetClip(string name) => this[name]?.clip;

		public void AddClip(AnimationClip clip, string newName)
		{
			states[newName] = new AnimationState { name = newName, clip = clip };
			if (this.clip == null) this.clip = clip;
		}

		public bool Play()
		{
			if (clip == null) return false;
			foreach (AnimationState s in states.Values) if (s.clip == clip) return Play(s.name);
			AddClip(clip, clip.name);
			return Play(clip.name);
		}

		public bool Play(string animation)
		{
			playing = this[animation];
			if (playing == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			playing.time = 0f;
			return true;
		}

		public void Stop() { playing = null; }

		internal override void EngineUpdate(float deltaTime)
		{
			if (playing == null) return;
			AnimationState s = playing;
			s.time += deltaTime;
			bool loop = s.clip.wrapMode == WrapMode.Loop && s.length > 0f;
			s.clip.SampleAnimation(gameObject, loop ? s.time % s.length : Math.Min(s.time, s.length));
			if (!loop && s.time >= s.length && playing == s) playing = null;
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public int emitted;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		/// <summary>
		/// Emit only adds to a counter in this stub, while Unity spawns that many particles.
		/// </summary>
		public void Emit(int count) { emitted += count; }
	}

	public class AudioClip : Object
	{
		public float length = 1f;
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public static List<string> played = new List<string>();
		float timeLeft;
		public AudioClip clip;
		public float pitch = 1f;
		public bool loop, mute;
		public bool isPlaying { get; private set; }

		static void Record(AudioClip c)
		{
			if (c == null) return;
			Console.WriteLine("sound: " + c.name);
			played.Add(c.name);
		}

		public void Play()
		{
			Record(clip);
			isPlaying = clip != null;
			timeLeft = clip == null ? 0f : clip.length;
		}

		public void Stop() { isPlaying = false; }
		/// <summary>
		/// In this stub PlayOneShot only records the clip name and ignores volumeScale, while Unity
		/// plays the clip scaled by volumeScale.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { Record(clip); }

		internal override void EngineUpdate(float deltaTime)
		{
			if (!isPlaying || loop) return;
			timeLeft -= Time.unscaledDeltaTime * Math.Abs(pitch);
			if (timeLeft <= 0f) isPlaying = false;
		}
	}
}
