/*
 * Runs the game headless from a command script. Main loads the Splash scene through Start, then
 * reads standard input line by line. It echoes each line and hands it to Execute until the game
 * asks to quit or input ends. Execute turns each command into one of four things: simulated input
 * (keys, clicks, touches, drags), a reflection call on a component, a preset Facebook or video
 * outcome, or a printout of the active objects or saved files. Commands that change the scene
 * mostly step the engine one frame afterwards, and any exception is printed so the script goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using FyberPlugin;
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The start: does the engine's part (loads the scenes built in code, runs frames, feeds typed input) and prints
// what the scene shows. It holds no game logic.
public static class Program
{
	/// <summary>
	/// Length of each simulated frame in seconds, about 0.0333; clicks, key presses and every touch
	/// or drag position advance the engine by one such frame.
	/// </summary>
	public const float FrameTime = 1f / 30f;
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	public static void Main()
	{
		Start();
		string line;
		// The quit flag is tested before reading, so no further line is consumed once the game has
		// asked to quit; a null from ReadLine means input has ended.
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			Execute(line);
		}
	}

	public static void Start()
	{
		// Starting also resets the engine and sets the video outcome back to Finished, so every
		// start begins alike until a video command changes it.
		Engine.Reset();
		FyberManager.videoOutcome = VideoOutcome.Finished;
		Scenes.Register();
		// Unsubscribing first keeps a single handler when Start runs more than once, so each scene
		// load is printed once.
		SceneManager.sceneLoaded -= SceneLoaded;
		SceneManager.sceneLoaded += SceneLoaded;
		SceneManager.LoadScene("Splash");
	}

	static void SceneLoaded(Scene _scene, LoadSceneMode _mode)
	{
		Console.WriteLine("scene loaded: " + _scene.name);
	}

	public static void Execute(string _line)
	{
		// Empty entries are dropped, so repeated spaces are harmless, but no argument can contain
		// a space.
		string[] a = _line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0 || a[0].StartsWith("#"))
			return;
		try
		{
			switch (a[0])
			{
				case "wait": Engine.Run(float.Parse(a[1], Inv), FrameTime); break;
				case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); Engine.Step(FrameTime); break;
				case "click": Click(Find(a[1])); break;
				case "touch": Touch(Find(a[1])); break;
				case "drag": Drag(Find(a[1]), float.Parse(a[2], Inv)); break;
				case "call": Call(Find(a[1]), a[2], a.Skip(3).ToArray()); break;
				// Only the word ok counts as success, and any action other than login is treated
				// as a share.
				case "facebook": Facebook(a[1], a[2] == "ok"); Engine.Step(FrameTime); break;
				case "video": FyberManager.videoOutcome = (VideoOutcome)Enum.Parse(typeof(VideoOutcome), a[1], true); break;
				case "show": Console.Write(Show(a.Length > 1 ? Find(a[1]) : null)); break;
				case "save": Console.Write(Saved()); break;
				default: Console.WriteLine("unknown command: " + a[0]); break;
			}
		}
		catch (Exception e)
		{
			// A missing argument fails on the array index and lands here too; exceptions from a
			// reflected call arrive wrapped, so the inner message is printed.
			Console.WriteLine("error: " + (e.InnerException ?? e).Message);
		}
	}

	// An object by name or path ("Parent/Child"), active ones first, inactive ones too.
	public static GameObject Find(string _name)
	{
		// FindObjectsOfTypeAll also returns inactive objects, and OrderBy is a stable sort, so
		// active matches come first in found order. A path matches whole segments only:
		// StorePopUp/Content matches /MainMenuCanvas/StorePopUp/Content but not an object named
		// MyContent.
		GameObject found = Resources.FindObjectsOfTypeAll<GameObject>().OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault(g => g.name == _name || PathOf(g).EndsWith("/" + _name));
		if (found == null)
			throw new ArgumentException("no object named " + _name);
		return found;
	}

	static string PathOf(GameObject _go)
	{
		return _go.transform.parent == null ? "/" + _go.name : PathOf(_go.transform.parent.gameObject) + "/" + _go.name;
	}

	static void Click(GameObject _go)
	{
		// Buttons are tried first, then toggles; an object with neither fails and Execute prints
		// the error.
		Button button = _go.GetComponent<Button>();
		if (button != null)
			button.Click();
		else
			_go.GetComponent<Toggle>().Click();
		Engine.Step(FrameTime);
	}

	// A finger on the object as the HUD camera sees it: down one frame, up the next, through InputManager.
	static void Touch(GameObject _go)
	{
		Camera cam = UnityEngine.Object.FindObjectOfType<InputManager>().GetComponent<Camera>();
		// The point is the collider's centre as seen by the camera of the first InputManager
		// found, so the object needs a collider inside that camera's view.
		Vector3 point = cam.WorldToScreenPoint(_go.GetComponent<Collider>().bounds.center);
		Input.SetMouse(point, true);
		Engine.Step(FrameTime);
		Input.SetMouse(point, false);
		Engine.Step(FrameTime);
	}

	static void Drag(GameObject _go, float _dx)
	{
		// Unlike Touch, the start is the object's pivot as seen by Camera.main.
		Vector3 start = Camera.main.WorldToScreenPoint(_go.transform.position);
		// The mouse is held at six positions, each for one frame: with _dx 100 that is 0, 20, 40,
		// 60, 80 and 100 pixels right; the release adds a seventh frame.
		for (int i = 0; i <= 5; i++)
		{
			Input.SetMouse(start + Vector3.right * (_dx * i / 5f), true);
			Engine.Step(FrameTime);
		}
		Input.SetMouse(start + Vector3.right * _dx, false);
		Engine.Step(FrameTime);
	}

	// call <object> <Component>.<Method> [args]: what the missing gameplay or an animation event would call.
	static void Call(GameObject _go, string _target, string[] _args)
	{
		// The component is the first on the object whose type's simple name equals the part before
		// the dot.
		string[] parts = _target.Split('.');
		Component c = _go.GetComponents<Component>().First(k => k.GetType().Name == parts[0]);
		// Picks the first public method of that name with at least as many parameters as arguments
		// and only optional ones beyond them; with no match First throws.
		MethodInfo m = c.GetType().GetMethods().First(k => k.Name == parts[1] && k.GetParameters().Length >= _args.Length && k.GetParameters().Skip(_args.Length).All(p => p.IsOptional));
		ParameterInfo[] ps = m.GetParameters();
		object[] values = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
			values[i] = i < _args.Length ? Arg(_args[i], ps[i].ParameterType) : ps[i].DefaultValue;
		object result = m.Invoke(c, values);
		if (m.ReturnType != typeof(void))
			Console.WriteLine("=> " + Value(result));
	}

	// A plain value as it is; a game data object (e.g. a RewardData) with its public fields.
	static string Value(object _v)
	{
		// Anything null, primitive, a string, an engine object or from another assembly than
		// RewardData prints as is; otherwise each public field shows as name=value.
		if (_v == null || _v.GetType().IsPrimitive || _v is string || _v is UnityEngine.Object || _v.GetType().Assembly != typeof(RewardData).Assembly)
			return Convert.ToString(_v, Inv);
		return string.Join(" ", _v.GetType().GetFields().Select(f => f.Name + "=" + Convert.ToString(f.GetValue(_v), Inv)));
	}

	static object Arg(string _s, Type _t)
	{
		if (_s == "null")
			return null;
		if (_t.IsEnum)
			return Enum.Parse(_t, _s, true);
		if (_t == typeof(GameObject))
			return Find(_s);
		if (typeof(Component).IsAssignableFrom(_t))
			return Find(_s).GetComponent(_t);
		// Written as x,y,z without spaces, e.g. 1,2.5,0.
		if (_t == typeof(Vector3))
		{
			float[] v = _s.Split(',').Select(x => float.Parse(x, Inv)).ToArray();
			return new Vector3(v[0], v[1], v[2]);
		}
		return Convert.ChangeType(_s, _t, Inv);
	}

	static void Facebook(string _action, bool _ok)
	{
		if (_action == "login" && _ok)
			FacebookManager.LoginSucceeded();
		else if (_action == "login")
			FacebookManager.LoginFailed("login cancelled");
		else if (_ok)
			FacebookManager.ShareSucceeded("shared");
		else
			FacebookManager.ShareFailed("share cancelled");
	}

	// The active objects with what they show.
	public static string Show(GameObject _root)
	{
		StringBuilder sb = new StringBuilder("scene: " + SceneManager.GetActiveScene().name + "\n");
		// Without a root, every parentless object is a starting point, inactive ones included; the
		// recursive Show drops those with their children.
		IEnumerable<GameObject> roots = _root != null ? new[] { _root } : Resources.FindObjectsOfTypeAll<GameObject>().Where(g => g.transform.parent == null);
		foreach (GameObject go in roots)
			Show(go, 0, sb);
		return sb.ToString();
	}

	static void Show(GameObject _go, int _depth, StringBuilder _sb)
	{
		if (!_go.activeInHierarchy)
			return;
		_sb.Append(new string(' ', _depth * 2)).Append(_go.name);
		foreach (Component c in _go.GetComponents<Component>())
			_sb.Append(Describe(c));
		_sb.Append('\n');
		foreach (Transform child in _go.transform)
			Show(child.gameObject, _depth + 1, _sb);
	}

	static string Describe(Component _c)
	{
		// The first matching branch wins, so types with their own description come before the
		// Renderer and MonoBehaviour branches, and exSpriteBorder before exSprite.
		if (_c is Text)
			return " text=\"" + ((Text)_c).text + "\"" + (((Text)_c).color != Color.white ? " color=" + Hex(((Text)_c).color) : "") + (((Text)_c).enabled ? "" : " (hidden)");
		if (_c is TextMesh)
			return " text=\"" + ((TextMesh)_c).text + "\" color=" + Hex(((TextMesh)_c).color);
		if (_c is Image)
		{
			Image image = (Image)_c;
			return (image.sprite != null ? " sprite=" + image.sprite.name : "") + (image.fillAmount != 1f ? " fill=" + image.fillAmount.ToString("0.00", Inv) : "") + (image.color != Color.white ? " color=" + Hex(image.color) : "") + (image.enabled ? "" : " (hidden)");
		}
		if (_c is Button)
			return ((Button)_c).interactable ? " [button]" : " [button, not interactable]";
		if (_c is Toggle)
			return " [toggle " + (((Toggle)_c).isOn ? "on" : "off") + "]";
		if (_c is Animator)
			return ((Animator)_c).currentState == null ? "" : " animator=" + ((Animator)_c).currentState + "@" + ((Animator)_c).GetCurrentAnimatorStateInfo(0).normalizedTime.ToString("0.00", Inv);
		if (_c is Animation)
			return ((Animation)_c).isPlaying ? " [animation playing]" : "";
		if (_c is exSpriteBorder)
			return " size=" + ((exSpriteBorder)_c).width.ToString("0.#", Inv) + "x" + ((exSpriteBorder)_c).height.ToString("0.#", Inv) + " color=" + Hex(((exSpriteBorder)_c).color);
		if (_c is exSprite)
			return " color=" + Hex(((exSprite)_c).color);
		if (_c is EasyFontTextMesh)
			return " text=\"" + ((EasyFontTextMesh)_c).Text + "\"";
		if (_c is Renderer)
			return (((Renderer)_c).enabled ? "" : " (hidden)") + Describe(((Renderer)_c).sharedMaterial);
		if (_c is Light)
			return " light=" + Hex(((Light)_c).color) + "x" + ((Light)_c).intensity.ToString(Inv);
		if (_c is LensFlare)
			return " flare=" + Hex(((LensFlare)_c).color);
		if (_c is ParticleSystem)
			return ((ParticleSystem)_c).isPlaying ? " [particles playing]" : "";
		if (_c is AudioSource)
			return (((AudioSource)_c).mute ? " [muted]" : "") + (((AudioSource)_c).pitch != 1f ? " pitch=" + ((AudioSource)_c).pitch.ToString("0.00", Inv) : "");
		if (_c is MonoBehaviour)
			return " [" + _c.GetType().Name + (((MonoBehaviour)_c).enabled ? "" : ", disabled") + "]";
		return "";
	}

	// A material's colour and shader, with its clip rectangle (x, y, w, h) when it has one.
	static string Describe(Material _m)
	{
		if (_m == null)
			return "";
		// The vector is read before the HasProperty test but printed only when the property
		// exists, e.g. clip=(0, 0, 4.5, 2).
		Vector4 clip = _m.GetVector("_ClipRect");
		string rect = _m.HasProperty("_ClipRect") ? " clip=(" + string.Join(", ", new[] { clip.x, clip.y, clip.z, clip.w }.Select(v => v.ToString("0.##", Inv))) + ")" : "";
		return " material=" + Hex(_m.color) + " shader=" + (_m.shader == null ? "none" : _m.shader.name) + rect;
	}

	static string Hex(Color _c)
	{
		// Alpha is appended only below 1, e.g. a colour at half opacity ends in /0.50.
		return BravoMaths.ColorToHex(_c) + (_c.a < 1f ? "/" + _c.a.ToString("0.00", Inv) : "");
	}

	public static string Saved()
	{
		StringBuilder sb = new StringBuilder();
		foreach (string file in new[] { "savegame.json", "playerprefs.json" })
		{
			string path = Path.Combine(Application.persistentDataPath, file);
			sb.Append(file).Append(": ").Append(File.Exists(path) ? File.ReadAllText(path) : "(none)").Append('\n');
		}
		return sb.ToString();
	}
}
