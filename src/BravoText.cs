/*
 * Sets a TextMesh's text or colour, with the text optionally looked up by localization key.
 */
using UnityEngine;

public class BravoText : MonoBehaviour
{
	public void SetText(string _text)
	{
		this.GetComponent<TextMesh>().text = _text;
	}

	public void SetColor(Color _color)
	{
		this.GetComponent<TextMesh>().color = _color;
	}

	public void SetKey(string _key)
	{
		this.SetText(LocalizationManager.getInstance().GetText(_key));
	}

	public void SetKey(string _key, string[] _tokens, string[] _values)
	{
		string text = LocalizationManager.getInstance().GetText(_key);
		// Each token is replaced by the value at the same index, so _values needs at least as many
		// entries; token %n with value 5 turns x%n into x5.
		for (int i = 0; i < _tokens.Length; i++)
			text = text.Replace(_tokens[i], _values[i]);
		this.SetText(text);
	}
}
