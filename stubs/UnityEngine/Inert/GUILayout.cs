// Stand-in for the Unity engine (UnityEngine.dll): GUILayout, lays out nothing.
namespace UnityEngine
{
	public static class GUILayout
	{
		public static void Label(string a_text, GUIStyle a_style, params GUILayoutOption[] a_options)
		{
		}

		public static void Space(float a_pixels)
		{
		}

		public static void FlexibleSpace()
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] a_options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static Vector2 BeginScrollView(Vector2 a_scrollPosition, params GUILayoutOption[] a_options)
		{
			// Returns a_scrollPosition unchanged, unlike Unity, where scrolling by the user
			// changes it.
			return a_scrollPosition;
		}

		public static void EndScrollView()
		{
		}

		public static GUILayoutOption Width(float a_width)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption Height(float a_height)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption MinHeight(float a_height)
		{
			return new GUILayoutOption();
		}
	}
}
