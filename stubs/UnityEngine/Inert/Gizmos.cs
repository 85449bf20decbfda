// Stand-in for the Unity engine (UnityEngine.dll): Gizmos, keeps colour and matrix and draws nothing.
namespace UnityEngine
{
	public static class Gizmos
	{
		private static Color s_color = Color.white;
		private static Matrix4x4 s_matrix = Matrix4x4.identity;

		public static Color color { get { return s_color; } set { s_color = value; } }
		public static Matrix4x4 matrix { get { return s_matrix; } set { s_matrix = value; } }

		public static void DrawLine(Vector3 a_from, Vector3 a_to)
		{
		}

		public static void DrawSphere(Vector3 a_center, float a_radius)
		{
		}

		public static void DrawWireSphere(Vector3 a_center, float a_radius)
		{
		}

		public static void DrawCube(Vector3 a_center, Vector3 a_size)
		{
		}

		public static void DrawWireCube(Vector3 a_center, Vector3 a_size)
		{
		}

		public static void DrawIcon(Vector3 a_center, string a_name, bool a_allowScaling)
		{
		}
	}
}
