// Stand-in for the engine's player loop and services: frame driver, Time, Input, Screen, Application, Debug, PlayerPrefs, Resources, scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Invocation { public MonoBehaviour owner; public string name; public double due; public float repeat; public Action action; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static int building;
		internal static bool stepping;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			return methods[(type, name)] = m;
		}

		public static void Reset()
		{
			stepping = false;
			building = 0;
			pending.Clear();
			SceneManager.Reset();
			foreach (GameObject g in objects.ToArray())
				if (g.transform.parent == null) Object.Destroy(g);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			Time.Reset();
			Input.Reset();
			Application.quitRequested = false;
			PlayerPrefs.Load();
		}

		public static void Build(Action builder)
		{
			building++;
			try { builder(); }
			finally { building--; }
			if (building > 0) return;
			while (pending.Count > 0)
			{
				MonoBehaviour b = pending[0];
				pending.RemoveAt(0);
				b.pendingAwake = false;
				b.Sync();
			}
		}

		public static void Run(float seconds, float dt = 1f / 30f)
		{
			for (int i = (int)Math.Ceiling(seconds / dt - 1e-3); i > 0 && !Application.quitRequested; i--) Step(dt);
		}

		public static void Step(float dt)
		{
			stepping = true;
			Time.Advance(dt);
			Input.BeginFrame();
			MonoBehaviour[] all = behaviours.ToArray();
			foreach (MonoBehaviour b in all)
				if (b.live && !b.started)
				{
					b.started = true;
					if (b.Send("Start") is IEnumerator routine) b.StartCoroutine(routine);
				}
			foreach (MonoBehaviour b in all)
				if (b.live && b.started) b.Send("Update");
			RunInvokes();
			RunCoroutines(false);
			foreach (GameObject g in objects.ToArray())
				foreach (Component c in g.components.ToArray())
					if (!c.destroyed && g.activeInHierarchy && (!(c is Behaviour bh) || bh.enabled))
						try { c.EngineUpdate(Time.deltaTime); }
						catch (Exception e) { Debug.LogException(e); }
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.live && b.started) b.Send("LateUpdate");
			RunCoroutines(true);
			stepping = false;
			SceneManager.LoadPending();
			Input.EndFrame();
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.due > Time.timeD + 1e-4 || !invokes.Contains(i)) continue;
				if (i.repeat > 0f) i.due += i.repeat;
				else invokes.Remove(i);
				if (i.action != null) i.action();
				else i.owner.Send(i.name);
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.Ready(endOfFrame)) c.Resume();
			coroutines.RemoveAll(c => c.done);
		}
	}

	public static class Time
	{
		internal static double timeD, unscaledD, levelD;
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time => (float)timeD;
		public static float timeSinceLevelLoad => (float)levelD;
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			timeD += deltaTime;
			unscaledD += dt;
			levelD += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			timeD = unscaledD = levelD = 0;
			deltaTime = unscaledDeltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), last = new HashSet<KeyCode>();
		static Vector3 nextMouse;
		static bool nextHeld, held, pressed, released;

		public static Vector3 mousePosition { get; private set; }
		public static void PressKey(KeyCode key) => queued.Add(key);
		public static void SetMouse(Vector3 position, bool held) { nextMouse = position; nextHeld = held; }
		public static bool GetKeyDown(KeyCode key) => key == KeyCode.Mouse0 ? pressed : down.Contains(key);
		/// <summary>
		/// Only button 0 is tracked in this stub, so buttons 1 and 2 always report false, unlike
		/// Unity.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
		public static bool GetMouseButtonUp(int button) => button == 0 && released;

		internal static void BeginFrame()
		{
			up.UnionWith(last);
			last.Clear();
			last.UnionWith(queued);
			down.UnionWith(queued);
			queued.Clear();
			mousePosition = nextMouse;
			pressed = nextHeld && !held;
			released = held && !nextHeld;
			held = nextHeld;
		}

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			pressed = released = false;
		}

		internal static void Reset()
		{
			EndFrame();
			queued.Clear();
			last.Clear();
			held = nextHeld = false;
			mousePosition = nextMouse = Vector3.zero;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These default to 1280 by 720 and can be set in this stub, while Unity's width and height
		/// are read-only and report the real screen or window size.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Application
	{
		public static bool quitRequested;
		public static bool isPlaying => true;
		public static bool isEditor => false;
		public static string loadedLevelName => SceneManager.GetActiveScene().name;

		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "robot-runner");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		/// <summary>
		/// This stub reads SYSTEM_LANGUAGE from the environment and falls back to English when it
		/// is unset or unknown, while Unity reports the operating system's language.
		/// </summary>
		public static SystemLanguage systemLanguage =>
			Enum.TryParse(Environment.GetEnvironmentVariable("SYSTEM_LANGUAGE"), true, out SystemLanguage l) ? l : SystemLanguage.English;

		public static void Quit()
		{
			// This stub only raises the flag, which stops Run, and prints a line, while Unity
			// shuts the player down.
			quitRequested = true;
			Console.Out.WriteLine("Application.Quit");
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Out.WriteLine(message ?? "Null");
		public static void LogWarning(object message) => Console.Out.WriteLine("WARNING: " + message);
		public static void LogError(object message) => Console.Out.WriteLine("ERROR: " + message);
		public static void LogException(Exception exception) =>
			Console.Out.WriteLine("EXCEPTION: " + exception.GetType().Name + ": " + exception.Message + " " + exception.StackTrace?.Split('\n')[0].Trim());
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> data;
		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

		static PlayerPrefs() { Load(); }

		internal static void Load()
		{
			data = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
		}

		static string Get(string key, char kind) => data.TryGetValue(key, out string v) && v[0] == kind ? v.Substring(2) : null;
		/// <summary>
		/// Every set writes the whole file at once in this stub, while Unity keeps changes in
		/// memory until Save or quit.
		/// </summary>
		static void Set(string key, char kind, string value) { data[key] = kind + ":" + value; Save(); }

		public static float GetFloat(string key, float defaultValue = 0f) { string v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString(CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, 's', value);
		public static bool HasKey(string key) => data.ContainsKey(key);
		public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(data));
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; internal set; }
	}

	public static class Resources
	{
		/// <summary>
		/// Only objects in Engine.objects and their components are searched here, while Unity's
		/// version also returns loaded assets.
		/// </summary>
		public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.objects.SelectMany(g => new Object[] { g }.Concat(g.GetComponents<Component>())).OfType<T>().ToArray();

		public static T Load<T>(string path) where T : Object
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			if (!Directory.Exists(dir)) return null;
			string[] files = Directory.GetFiles(dir, Path.GetFileName(path) + ".*");
			Array.Sort(files, StringComparer.Ordinal);
			// This stub builds a TextAsset for any T and casts it with as, so asking for another
			// type gives null, while Unity loads an asset of the requested type.
			return files.Length == 0 ? null : new TextAsset(File.ReadAllText(files[0])) { name = Path.GetFileName(path) } as T;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string active = "", pending;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static void RegisterScene(string name, Action build) => scenes[name] = build;
		public static Scene GetActiveScene() => new Scene { name = active };

		public static void LoadScene(string sceneName)
		{
			if (!scenes.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			pending = sceneName;
			if (!Engine.stepping) LoadPending();
		}

		internal static void LoadPending()
		{
			if (pending == null) return;
			string name = pending;
			pending = null;
			foreach (GameObject g in Engine.objects.ToArray())
				if (!g.dontDestroy && g.transform.parent == null) Object.Destroy(g);
			active = name;
			Time.levelD = 0;
			Engine.Build(scenes[name]);
			try { sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static void Reset()
		{
			scenes.Clear();
			active = "";
			pending = null;
		}
	}
}
