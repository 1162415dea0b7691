// Stand-in for the engine's maths types: AnimationCurve and Keyframe (cubic Hermite between keys).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	public class AnimationCurve
	{
		readonly List<Keyframe> list = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys
		{
			get => list.ToArray();
			set { list.Clear(); foreach (Keyframe k in value) AddKey(k); }
		}

		public int length => list.Count;

		// Like the engine: a key at a time that already has one is not added (-1).
		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < list.Count && list[i].time < key.time) i++;
			if (i < list.Count && list[i].time == key.time) return -1;
			list.Insert(i, key);
			return i;
		}

		public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));

		/// <summary>
		/// Outside the key range this stub always holds the end value, while Unity's curve follows
		/// its preWrapMode and postWrapMode.
		/// </summary>
		public float Evaluate(float t)
		{
			if (list.Count == 0) return 0f;
			if (t <= list[0].time) return list[0].value;
			if (t >= list[list.Count - 1].time) return list[list.Count - 1].value;
			int i = 0;
			while (t >= list[i + 1].time) i++;
			Keyframe k0 = list[i], k1 = list[i + 1];
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
			float dt = k1.time - k0.time, s = (t - k0.time) / dt, s2 = s * s, s3 = s2 * s;
			float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
			return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * m0 + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * m1;
		}

		public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
		{
			float m = t1 != t0 ? (v1 - v0) / (t1 - t0) : 0f;
			return new AnimationCurve(new Keyframe(t0, v0, 0f, m), new Keyframe(t1, v1, m, 0f));
		}
	}
}
