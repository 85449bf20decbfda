// Stand-in for the Unity engine (UnityEngine.dll): RectOffset.
namespace UnityEngine
{
	public class RectOffset
	{
		private int m_left;
		private int m_right;
		private int m_top;
		private int m_bottom;

		public RectOffset(int a_left, int a_right, int a_top, int a_bottom)
		{
			m_left = a_left;
			m_right = a_right;
			m_top = a_top;
			m_bottom = a_bottom;
		}
	}
}
