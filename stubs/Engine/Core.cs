// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour with coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed, dying;

		public virtual string name { get => objectName; set => objectName = value; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj == null) return;
			// With no delay, this stub tears the object down on the spot and skips a Transform
			// without a message, while Unity destroys it after the current Update loop and logs an
			// error for a Transform.
			if (t > 0f) Engine.invokes.Add(new Engine.Invocation { due = Time.timeD + t, repeat = -1f, action = () => Destroy(obj) });
			else if (obj is GameObject g) g.Kill();
			else if (obj is Component c) { if (!(c is Transform)) c.Kill(); }
			else obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (g != null) g.dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

		public static Object FindObjectOfType(Type type)
		{
			List<Object> all = FindAll(type);
			return all.Count > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object => FindAll(typeof(T)).ConvertAll(o => (T)o).ToArray();

		static List<Object> FindAll(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject g in Engine.objects)
			{
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				foreach (Component c in g.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool dontDestroy;
		bool active = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
			transform = (Transform)AddComponent(typeof(Transform));
		}

		public Transform transform { get; private set; }
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool CompareTag(string tag) => this.tag == tag;

		public void SetActive(bool value)
		{
			if (value == active) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) HierarchyChanged();
		}

		internal void HierarchyChanged()
		{
			bool on = activeInHierarchy;
			foreach (Component c in components.ToArray())
			{
				if (!(c is MonoBehaviour b)) continue;
				b.Sync();
				if (!on) b.StopAllCoroutines();
			}
			foreach (Transform t in transform.children.ToArray())
				if (t.gameObject.active) t.gameObject.HierarchyChanged();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour b)
			{
				Engine.behaviours.Add(b);
				b.Sync();
			}
			return c;
		}

		static void Check(Type t)
		{
			if (!t.IsInterface && !typeof(Component).IsAssignableFrom(t))
				throw new ArgumentException("GetComponent requires that the requested component '" + t.Name + "' derives from MonoBehaviour or Component or is an interface.");
		}

		List<T> Collect<T>(bool children, bool includeInactive, bool first, List<T> found = null)
		{
			found = found ?? new List<T>();
			if (!includeInactive && !activeInHierarchy) return found;
			foreach (Component c in components)
				if (c is T t) { found.Add(t); if (first) return found; }
			if (children)
				foreach (Transform child in transform.children)
				{
					child.gameObject.Collect(true, includeInactive, first, found);
					if (first && found.Count > 0) break;
				}
			return found;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public Component GetComponent(Type type)
		{
			Check(type);
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>() { Check(typeof(T)); return Collect<T>(false, true, false).ToArray(); }

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			Check(typeof(T));
			List<T> found = Collect<T>(true, includeInactive, true);
			return found.Count > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { Check(typeof(T)); return Collect<T>(true, includeInactive, false).ToArray(); }

		public T GetComponentInParent<T>()
		{
			Check(typeof(T));
			for (Transform t = transform; t != null; t = t.parent)
			{
				List<T> found = t.gameObject.Collect<T>(false, false, true);
				if (found.Count > 0) return found[0];
			}
			return default(T);
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject g in Engine.objects)
			{
				if (!g.activeInHierarchy) continue;
				Transform t = g.transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.name == parts[i]) { i--; t = t.parent; }
				if (i < 0) return g;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.Find(g => g.tag == tag && g.activeInHierarchy);

		internal void Kill()
		{
			if (dying) return;
			dying = true;
			foreach (Component c in components.ToArray())
				if (!(c is Transform)) c.Kill();
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.Kill();
			transform.parent?.children.Remove(transform);
			transform.Kill();
			destroyed = true;
			Engine.objects.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject?.transform;
		public override string name { get => gameObject?.name; set { if (gameObject != null) gameObject.name = value; } }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public bool CompareTag(string tag) => gameObject.tag == tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

		internal virtual void EngineUpdate(float deltaTime) { }
		internal virtual void EngineDestroy() { }

		internal virtual void Kill()
		{
			if (destroyed) return;
			EngineDestroy();
			destroyed = true;
			gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool on = true;

		public bool enabled
		{
			get => on;
			set { if (on == value) return; on = value; Sync(); }
		}

		public bool isActiveAndEnabled => on && gameObject != null && gameObject.activeInHierarchy;
		internal virtual void Sync() { }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started, pendingAwake;

		internal override void Sync()
		{
			if (gameObject == null || dying) return;
			bool act = gameObject.activeInHierarchy;
			if (act && !awoken)
			{
				if (Engine.building > 0)
				{
					if (!pendingAwake) { pendingAwake = true; Engine.pending.Add(this); }
					return;
				}
				awoken = true;
				Send("Awake");
				act = gameObject.activeInHierarchy;
			}
			bool want = act && enabled && awoken && !dying;
			if (want == live) return;
			live = want;
			Send(want ? "OnEnable" : "OnDisable");
		}

		internal object Send(string message)
		{
			MethodInfo m = Engine.Method(GetType(), message);
			if (m == null) return null;
			try { return m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null); }
			catch (Exception e) { Debug.LogException(e); return null; }
		}

		internal override void Kill()
		{
			if (dying) return;
			dying = true;
			if (live) { live = false; Send("OnDisable"); }
			if (awoken) Send("OnDestroy");
			StopAllCoroutines();
			CancelInvoke();
			Engine.behaviours.Remove(this);
			base.Kill();
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (gameObject == null || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			Engine.coroutines.Add(c);
			c.Resume();
			return c;
		}

		public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null));

		void Stop(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in Engine.coroutines)
				if (ReferenceEquals(c.owner, this) && match(c)) c.done = true;
		}

		/// <summary>
		/// This stub matches by the method name read from the iterator's type, so it also stops
		/// coroutines started from an IEnumerator; Unity's string overload only stops coroutines
		/// that were started by name.
		/// </summary>
		public void StopCoroutine(string methodName) => Stop(c => c.method == methodName);
		public void StopCoroutine(IEnumerator routine) => Stop(c => c.routine == routine);
		public void StopCoroutine(Coroutine routine) => Stop(c => c == routine);
		public void StopAllCoroutines() => Stop(c => true);

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.invokes.Add(new Engine.Invocation { owner = this, name = methodName, due = Time.timeD + time, repeat = repeatRate });
		}

		public void CancelInvoke() => Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.name == methodName);
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>
	/// Unity's CustomYieldInstruction implements IEnumerator, but this one does not, and coroutines
	/// read keepWaiting directly.
	/// </summary>
	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string method;
		internal object wait;
		internal double resumeAt;
		internal int frame;
		internal bool done;
		internal Coroutine waiter;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
			string n = routine.GetType().Name;
			int a = n.IndexOf('<'), b = n.IndexOf('>');
			method = a >= 0 && b > a ? n.Substring(a + 1, b - a - 1) : n;
		}

		internal bool Ready(bool endOfFrame)
		{
			if (done) return false;
			if (wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (wait is Coroutine inner) return inner.done;
			if (frame >= Time.frameCount) return false;
			if (wait is WaitForSeconds) return Time.timeD >= resumeAt - 1e-4;
			if (wait is CustomYieldInstruction custom) return !custom.keepWaiting;
			return true;
		}

		internal void Resume()
		{
			while (!done)
			{
				bool more;
				try { more = routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; }
				if (done) return;
				if (!more)
				{
					done = true;
					if (waiter != null && !waiter.done && waiter.wait == this) waiter.Resume();
					return;
				}
				wait = routine.Current;
				frame = Time.frameCount;
				if (wait is IEnumerator nested) wait = owner.StartCoroutine(nested);
				if (wait is WaitForSeconds s) resumeAt = Time.timeD + s.seconds;
				if (wait is Coroutine inner)
				{
					if (inner.done) continue;
					inner.waiter = this;
				}
				return;
			}
		}
	}
}
