// Stand-in for NGUI (Tasharen's UI library): text helpers; a colour becomes the RRGGBB hex of an inline colour tag.
using UnityEngine;

public static class NGUIText
{
	public static string EncodeColor(Color a_color)
	{
		return string.Format("{0:X2}{1:X2}{2:X2}", ToByte(a_color.r), ToByte(a_color.g), ToByte(a_color.b));
	}

	private static int ToByte(float a_channel)
	{
		return Mathf.RoundToInt(Mathf.Clamp01(a_channel) * 255f);
	}
}
