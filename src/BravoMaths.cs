/*
 * Formats a colour as six lowercase hex digits and drops alpha, so red gives ff0000.
 */
using UnityEngine;

public static class BravoMaths
{
	public static string ColorToHex(Color _color)
	{
		Color32 color = _color;
		return color.r.ToString("x2") + color.g.ToString("x2") + color.b.ToString("x2");
	}
}
