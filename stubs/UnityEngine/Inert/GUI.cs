// Stand-in for the Unity engine (UnityEngine.dll): GUI, immediate-mode drawing that draws nothing and is never clicked.
namespace UnityEngine
{
	public static class GUI
	{
		private static Color s_color = Color.white;
		private static GUISkin s_skin = new GUISkin();

		public static Color color { get { return s_color; } set { s_color = value; } }
		public static GUISkin skin { get { return s_skin; } set { s_skin = value; } }

		public static void Label(Rect a_position, string a_text)
		{
		}

		public static bool Button(Rect a_position, string a_text)
		{
			return false;
		}

		public static void BeginGroup(Rect a_position, GUIStyle a_style)
		{
		}

		public static void EndGroup()
		{
		}
	}
}
