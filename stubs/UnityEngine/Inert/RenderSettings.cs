// Stand-in for the Unity engine (UnityEngine.dll): RenderSettings, keeps its values.
namespace UnityEngine
{
	public static class RenderSettings
	{
		private static Color s_ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		private static Color s_fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);

		public static Color ambientLight { get { return s_ambientLight; } set { s_ambientLight = value; } }
		public static Color fogColor { get { return s_fogColor; } set { s_fogColor = value; } }
	}
}
