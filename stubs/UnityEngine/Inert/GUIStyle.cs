// Stand-in for the Unity engine (UnityEngine.dll): GUIStyle, keeps its values.
namespace UnityEngine
{
	public class GUIStyle
	{
		private RectOffset m_padding = new RectOffset(0, 0, 0, 0);
		private TextAnchor m_alignment;

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle a_other)
		{
			m_padding = a_other.m_padding;
			m_alignment = a_other.m_alignment;
		}

		public RectOffset padding { get { return m_padding; } set { m_padding = value; } }
		public TextAnchor alignment { get { return m_alignment; } set { m_alignment = value; } }
	}
}
