// Stand-in for the Unity engine (UnityEngine.dll): GUISkin.
namespace UnityEngine
{
	public class GUISkin : Object
	{
		private GUIStyle m_label = new GUIStyle();
		private GUIStyle m_window = new GUIStyle();

		public GUIStyle label { get { return m_label; } set { m_label = value; } }
		public GUIStyle window { get { return m_window; } set { m_window = value; } }
	}
}
