// Stand-in for the engine's rendering components (renderers, materials, text meshes, lights, canvas) and inspector attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> cache = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name yields a shader here, cached so that the same name gives the same instance,
		/// whereas Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			if (!cache.TryGetValue(name, out Shader s)) cache[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Texture2D : Object
	{
		public Texture2D(string name) { this.name = name; }
	}

	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Shader shader;
		public Color color = Color.white;
		public Texture2D mainTexture;

		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
		public Material(Material source)
		{
			name = source.name; shader = source.shader; color = source.color; mainTexture = source.mainTexture;
			vectors = new Dictionary<string, Vector4>(source.vectors);
			floats = new Dictionary<string, float>(source.floats);
			colors = new Dictionary<string, Color>(source.colors);
		}
		public void SetVector(string prop, Vector4 v) { vectors[prop] = v; }
		public Vector4 GetVector(string prop) { vectors.TryGetValue(prop, out Vector4 v); return v; }
		/// <summary>
		/// Only counts properties that were set on this material, and the getters return zero for
		/// unset ones, whereas Unity answers from the shader's declared properties and their
		/// defaults.
		/// </summary>
		public bool HasProperty(string prop) => vectors.ContainsKey(prop) || floats.ContainsKey(prop) || colors.ContainsKey(prop);
		public void SetFloat(string prop, float v) { floats[prop] = v; }
		public float GetFloat(string prop) { floats.TryGetValue(prop, out float v); return v; }
		public void SetColor(string prop, Color c) { colors[prop] = c; }
	}

	public class Renderer : Component
	{
		bool own;
		public bool enabled = true;
		public Material sharedMaterial;
		public Vector3 localSize = Vector3.one;

		public Material material
		{
			get
			{
				if (!own) { sharedMaterial = sharedMaterial == null ? new Material(Shader.Find("Standard")) : new Material(sharedMaterial); own = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; own = true; }
		}
		public Bounds bounds => Physics.WorldBox(transform, Vector3.zero, localSize);
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Font : Object
	{
		public Material material;
		public Font(string name) { this.name = name; }
	}

	public enum TextAlignment { Left, Center, Right }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public TextAlignment alignment;
		public TextAnchor anchor;
		public Color color = Color.white;
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
	}

	public class LensFlare : Behaviour
	{
		public Color color = Color.white;
	}

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
	}

	public static class Gizmos
	{
		public static Color color;
		/// <summary>
		/// Draws nothing here, whereas Unity draws the wire box in the scene view.
		/// </summary>
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class HideInInspector : Attribute { }
	public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
