// Stand-in for the engine's cameras and physics: orthographic camera maths, box colliders, raycasts, rigidbodies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float aspect => (float)Screen.width / Screen.height;

		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		/// <summary>
		/// Always uses orthographic maths, even when orthographic is false, whereas Unity projects
		/// through the field of view for perspective cameras.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 v = new Vector3((p.x / Screen.width * 2f - 1f) * orthographicSize * aspect, (p.y / Screen.height * 2f - 1f) * orthographicSize, p.z);
			return transform.position + transform.rotation * v;
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			return new Vector3((v.x / (orthographicSize * aspect) + 1f) * 0.5f * Screen.width, (v.y / orthographicSize + 1f) * 0.5f * Screen.height, v.z);
		}

		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), transform.rotation * Vector3.forward);
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public override Bounds bounds => Physics.WorldBox(transform, center, size);
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform => collider == null ? null : collider.transform;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 s = t.lossyScale;
			Bounds b = new Bounds(t.position + t.rotation * Vector3.Scale(center, s), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 c = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				b.Encapsulate(t.position + t.rotation * Vector3.Scale(c, s));
			}
			return b;
		}

		/// <summary>
		/// Tests only BoxColliders, against their world-aligned bounds, and reports a box that
		/// contains the origin as a hit at distance 0, unlike Unity, which tests the rotated
		/// collider shapes and does not report colliders the ray starts inside.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (BoxCollider c in Object.FindObjectsOfType<BoxCollider>())
			{
				if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (!c.bounds.IntersectRay(ray, out float d) || d > maxDistance || (found && d >= hitInfo.distance)) continue;
				hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
				found = true;
			}
			return found;
		}
	}

	public enum ForceMode { Force, Acceleration, Impulse = 1 << 4, VelocityChange = 2 << 4 }

	// A body that is not kinematic falls under gravity and moves by the forces it is given (no collisions).
	public class Rigidbody : Component
	{
		static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		Vector3 acceleration;
		public bool isKinematic;
		public Vector3 velocity;
		public float mass = 1f;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Impulse) velocity += force / mass;
			else if (mode == ForceMode.VelocityChange) velocity += force;
			else acceleration += mode == ForceMode.Force ? force / mass : force;
		}

		internal override void EngineUpdate(float deltaTime)
		{
			if (!isKinematic)
			{
				velocity += (gravity + acceleration) * deltaTime;
				transform.position += velocity * deltaTime;
			}
			acceleration = Vector3.zero;
		}
	}
}
