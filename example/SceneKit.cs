using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// What the engine's scene files would hold: object creation, inspector values and the generic filling of null
// inspector references with a child object that carries the referenced component.
public static class SceneKit
{
	public const int UiLayer = 5;
	public const int RobotLayer = 8;
	public const int CreditsLayer = 9;

	static Vector3 hudOrigin;
	static int touchSlot;

	// Touchable HUD buttons get their own spot in the HUD camera's view, so a touch hits only them.
	public static void StartHud(Vector3 _origin)
	{
		hudOrigin = _origin;
		touchSlot = 0;
	}

	public static GameObject Obj(string _name, Transform _parent = null, bool _active = true)
	{
		GameObject go = new GameObject(_name);
		if (_parent != null)
			go.transform.SetParent(_parent, false);
		go.SetActive(_active);
		return go;
	}

	public static T Make<T>(string _name, Transform _parent = null, bool _active = true) where T : Component
	{
		return (T)Add(Obj(_name, _parent, _active), typeof(T));
	}

	// Adds a component with the ones it needs beside it, as the engine's RequireComponent would.
	public static Component Add(GameObject _go, Type _type)
	{
		if (_type == typeof(Renderer))
			_type = typeof(MeshRenderer);
		if (_type == typeof(Collider))
			_type = typeof(BoxCollider);
		Component existing = _go.GetComponent(_type);
		if (existing != null)
			return existing;
		if (_type == typeof(Button) || _type == typeof(Toggle))
			Add(_go, typeof(Image));
		if (_type == typeof(BravoText) || _type == typeof(TextMesh) || _type == typeof(EasyFontTextMesh) || _type == typeof(exSprite) || _type == typeof(exSpriteBorder))
			Add(_go, typeof(MeshRenderer));
		if (_type == typeof(BravoText))
			Add(_go, typeof(TextMesh));
		if (_type == typeof(SpriteBorderButton) || _type == typeof(SpriteButton) || _type == typeof(HudShield))
		{
			Add(_go, typeof(BoxCollider));
			_go.layer = UiLayer;
			int slot = touchSlot++;
			_go.transform.position = hudOrigin + new Vector3(-7f + (slot % 12) * 1.25f, 4f - (slot / 12) * 1.25f, 0f);
		}
		if (_type == typeof(PopUpController) || _type == typeof(ArmorInformer))
			Add(_go, typeof(Animator));
		Component c = _go.AddComponent(_type);
		if (c is PopUpController)
			((PopUpController)c).anim = _go.GetComponent<Animator>();
		return c;
	}

	// Fills every null public reference of _c with a child named after the field (art gets a blank placeholder).
	public static T Fill<T>(T _c, int _depth = 2) where T : Component
	{
		foreach (FieldInfo f in _c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			object value = f.GetValue(_c);
			if (value is UnityEngine.Object && (UnityEngine.Object)value != null)
				continue;
			if (value != null && !(value is UnityEngine.Object))
				continue;
			Type t = f.FieldType;
			if (t == typeof(Sprite))
				f.SetValue(_c, new Sprite(f.Name));
			else if (t == typeof(AudioClip))
				f.SetValue(_c, new AudioClip(f.Name));
			else if (t == typeof(Texture2D))
				f.SetValue(_c, new Texture2D(f.Name));
			else if (t == typeof(Font))
				f.SetValue(_c, new Font(f.Name));
			else if (t == typeof(GameObject))
				f.SetValue(_c, Obj(f.Name, _c.transform));
			else if (typeof(Component).IsAssignableFrom(t) && t != typeof(Camera) && t != typeof(Transform))
			{
				Component child = Add(Obj(f.Name, _c.transform), t);
				f.SetValue(_c, child);
				if (_depth > 0 && t.Assembly == typeof(Blackboard).Assembly)
					Fill(child, _depth - 1);
			}
			else if (t == typeof(Transform))
				f.SetValue(_c, Obj(f.Name, _c.transform).transform);
		}
		return _c;
	}

	public static T[] Children<T>(Transform _parent, string _name, int _count) where T : Component
	{
		T[] items = new T[_count];
		for (int i = 0; i < _count; i++)
			items[i] = (T)Add(Obj(_name + i, _parent), typeof(T));
		return items;
	}

	public static Button ButtonTo(string _name, Transform _parent, Action _onClick)
	{
		Button b = Make<Button>(_name, _parent);
		b.onClick.AddListener(() => _onClick());
		return b;
	}

	public static Text Label(string _name, Transform _parent, string _text = "")
	{
		Text t = Make<Text>(_name, _parent);
		t.text = _text;
		return t;
	}

	// A popup: an animator whose open state shows its "Content" child and whose close state hides it at its end.
	// The controller sits on the animator's object, or on the content (closing it then disables the controller).
	public static PopUpController PopUp(string _name, Transform _parent, string _in, string _out, bool _back = false, bool _onContent = false)
	{
		Animator anim = Make<Animator>(_name, _parent);
		GameObject content = Obj("Content", anim.transform, false);
		PopUpController p = (_onContent ? content : anim.gameObject).AddComponent<PopUpController>();
		p.anim = anim;
		p.nameAnimation = _in;
		p.nameAnimationBack = _out;
		p.activeMapBackAndroid = _back;
		anim.AddState(_in, 0.5f, content, true);
		anim.AddState(_out, 0.5f, content, false);
		return p;
	}

	public static Camera MakeCamera(string _name, Vector3 _position, string _tag = "Untagged")
	{
		Camera cam = Make<Camera>(_name);
		cam.orthographic = true;
		cam.transform.position = _position;
		cam.gameObject.tag = _tag;
		return cam;
	}

	public static AnimationClip Clip(string _name, float _length, WrapMode _wrap = WrapMode.Once)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = _name;
		clip.length = _length;
		clip.wrapMode = _wrap;
		return clip;
	}

	public static Material Mat(string _name, Color _color, string _shader = "Standard")
	{
		Material m = new Material(Shader.Find(_shader));
		m.name = _name;
		m.color = _color;
		return m;
	}

	public static MeshRenderer Visual(string _name, Transform _parent, Material _material)
	{
		MeshRenderer r = Make<MeshRenderer>(_name, _parent);
		r.sharedMaterial = _material;
		return r;
	}
}
