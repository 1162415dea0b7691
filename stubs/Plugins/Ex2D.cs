// Stand-in for the 2D sprite and text-mesh plug-ins: the sprite, sliced-border sprite, atlas and text components' state.
using System.Collections.Generic;
using UnityEngine;

public class exAtlas
{
	public List<string> spriteNames = new List<string>();

	public int GetIndexByName(string name) { return spriteNames.IndexOf(name); }
}

public class exSprite : MonoBehaviour
{
	public Color color = Color.white;
	public exAtlas atlas;
	public int index;

	public void SetSprite(exAtlas newAtlas, int newIndex)
	{
		atlas = newAtlas;
		index = newIndex;
	}
}

public class exSpriteBorder : MonoBehaviour
{
	public float width, height;
	public Color color = Color.white;
	public Vector2 scale = Vector2.one;
}

public class EasyFontTextMesh : MonoBehaviour
{
	public Color color = Color.white;
	public string Text { get; set; }
}
