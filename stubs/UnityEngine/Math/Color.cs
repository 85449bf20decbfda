// Stand-in for the Unity engine (UnityEngine.dll): Color.
namespace UnityEngine
{
	/// <summary>
	/// Only Color times float is defined; Unity also adds, subtracts and multiplies colours and
	/// allows float times Color.
	/// </summary>
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float a_r, float a_g, float a_b, float a_a)
		{
			r = a_r;
			g = a_g;
			b = a_b;
			a = a_a;
		}

		public Color(float a_r, float a_g, float a_b)
			: this(a_r, a_g, a_b, 1f)
		{
		}

		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
		public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
		public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }

		public static Color Lerp(Color a_a, Color a_b, float a_t)
		{
			a_t = Mathf.Clamp01(a_t);
			return new Color(a_a.r + (a_b.r - a_a.r) * a_t, a_a.g + (a_b.g - a_a.g) * a_t, a_a.b + (a_b.b - a_a.b) * a_t, a_a.a + (a_b.a - a_a.a) * a_t);
		}

		public static Color operator *(Color a_a, float a_b)
		{
			return new Color(a_a.r * a_b, a_a.g * a_b, a_a.b * a_b, a_a.a * a_b);
		}
	}
}
