// Stand-in for the tween library: a small tween engine (to/from, eases, loops, shake) driven by the frame loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum LoopType { None, RestartFromBeginning, PingPong }
public enum EaseType { Linear, ExpoOut }
public enum ShakeType { Position, Scale, Eulers }

public class TweenConfig
{
	public LoopType loopType = LoopType.RestartFromBeginning;
	internal int iterations = 1;
	internal EaseType easeType = EaseType.Linear;
	internal Action<AbstractTween> completeHandler;
	// Each property binds to a target (capturing its start state) and returns an applier(easedTime, finished).
	internal readonly List<Func<object, bool, Action<float, bool>>> properties = new List<Func<object, bool, Action<float, bool>>>();

	public TweenConfig localPosition(Vector3 value, bool isRelative = false) { return Vector(0, value, isRelative); }
	public TweenConfig position(Vector3 value, bool isRelative = false) { return Vector(1, value, isRelative); }
	public TweenConfig scale(Vector3 value, bool isRelative = false) { return Vector(2, value, isRelative); }
	public TweenConfig setEaseType(EaseType ease) { easeType = ease; return this; }
	public TweenConfig setIterations(int count) { iterations = count; return this; }
	public TweenConfig onComplete(Action<AbstractTween> handler) { completeHandler = handler; return this; }

	public TweenConfig floatProp(string name, float value, bool isRelative = false)
	{
		properties.Add((target, from) => {
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			PropertyInfo property = target.GetType().GetProperty(name, flags);
			FieldInfo field = property == null ? target.GetType().GetField(name, flags) : null;
			float current = Convert.ToSingle(property != null ? property.GetValue(target) : field.GetValue(target));
			float end = isRelative ? current + value : value;
			float a = from ? end : current, b = from ? current : end;
			return (t, finished) => {
				object v = a + (b - a) * t;
				if (property != null) property.SetValue(target, v); else field.SetValue(target, v);
			};
		});
		return this;
	}

	public TweenConfig shake(Vector3 magnitude, ShakeType shakeType, int frameMod = 1, bool useLocalProperties = false)
	{
		properties.Add((target, from) => {
			Transform tr = (Transform)target;
			int kind = shakeType == ShakeType.Scale ? 2 : shakeType == ShakeType.Position ? (useLocalProperties ? 0 : 1) : (useLocalProperties ? 4 : 3);
			Vector3 origin = Get(tr, kind);
			int frames = 0;
			return (t, finished) => {
				if (finished) { Set(tr, kind, origin); return; }
				if (++frames % frameMod != 0) return;
				Vector3 m = magnitude * (1f - t);
				Set(tr, kind, origin + new Vector3(UnityEngine.Random.Range(-m.x, m.x), UnityEngine.Random.Range(-m.y, m.y), UnityEngine.Random.Range(-m.z, m.z)));
			};
		});
		return this;
	}

	TweenConfig Vector(int kind, Vector3 value, bool isRelative)
	{
		properties.Add((target, from) => {
			Transform tr = (Transform)target;
			Vector3 current = Get(tr, kind), end = isRelative ? current + value : value;
			Vector3 a = from ? end : current, b = from ? current : end;
			return (t, finished) => Set(tr, kind, a + (b - a) * t);
		});
		return this;
	}

	static Vector3 Get(Transform tr, int kind)
	{
		switch (kind)
		{
			case 0: return tr.localPosition;
			case 1: return tr.position;
			case 2: return tr.localScale;
			case 3: return tr.eulerAngles;
			default: return tr.localEulerAngles;
		}
	}

	static void Set(Transform tr, int kind, Vector3 v)
	{
		switch (kind)
		{
			case 0: tr.localPosition = v; break;
			case 1: tr.position = v; break;
			case 2: tr.localScale = v; break;
			case 3: tr.eulerAngles = v; break;
			default: tr.localEulerAngles = v; break;
		}
	}
}

public abstract class AbstractTween
{
	internal object target;
	internal float duration, elapsed;
	internal int iterations;
	internal LoopType loopType;
	internal EaseType easeType;
	internal Action<AbstractTween> completeHandler;
	internal List<Action<float, bool>> appliers = new List<Action<float, bool>>();

	// Advances by dt and applies the properties; true once every iteration has run.
	internal bool Tick(float dt)
	{
		elapsed += dt;
		bool finished = iterations >= 0 && elapsed >= duration * iterations;
		int iteration = finished ? Math.Max(iterations - 1, 0) : duration > 0f ? (int)(elapsed / duration) : 0;
		float t = finished || duration <= 0f ? 1f : (elapsed - iteration * duration) / duration;
		if (loopType == LoopType.PingPong && iteration % 2 == 1)
			t = 1f - t;
		float eased = easeType == EaseType.ExpoOut ? (t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t)) : t;
		foreach (Action<float, bool> apply in appliers)
			apply(eased, finished);
		return finished;
	}
}

public class Tween : AbstractTween
{
	internal Tween(object target, float duration, TweenConfig config, bool isFrom)
	{
		this.target = target;
		this.duration = duration;
		iterations = config.iterations;
		loopType = config.loopType;
		easeType = config.easeType;
		completeHandler = config.completeHandler;
		foreach (Func<object, bool, Action<float, bool>> property in config.properties)
			appliers.Add(property(target, isFrom));
		if (isFrom)
			Tick(0f);
	}

	public void setOnCompleteHandler(Action<AbstractTween> handler) { completeHandler = handler; }
}

public class Go : MonoBehaviour
{
	static Go instance;
	readonly List<Tween> tweens = new List<Tween>();

	public static Tween to(object target, float duration, TweenConfig config) { return Add(new Tween(target, duration, config, false)); }
	public static Tween from(object target, float duration, TweenConfig config) { return Add(new Tween(target, duration, config, true)); }

	static Tween Add(Tween tween)
	{
		if (instance == null)
		{
			GameObject kit = new GameObject("GoKit");
			DontDestroyOnLoad(kit);
			instance = kit.AddComponent<Go>();
		}
		instance.tweens.Add(tween);
		return tween;
	}

	void Update()
	{
		foreach (Tween tween in tweens.ToArray())
		{
			UnityEngine.Object o = tween.target as UnityEngine.Object;
			if (!ReferenceEquals(o, null) && o == null)
				tweens.Remove(tween);
			else if (tween.Tick(Time.deltaTime))
			{
				tweens.Remove(tween);
				if (tween.completeHandler != null)
					tween.completeHandler(tween);
			}
		}
	}
}
