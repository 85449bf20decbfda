// Stand-in for the Unity engine (UnityEngine.dll): Rect.
namespace UnityEngine
{
	public struct Rect
	{
		private float m_xMin;
		private float m_yMin;
		private float m_width;
		private float m_height;

		public Rect(float a_left, float a_top, float a_width, float a_height)
		{
			m_xMin = a_left;
			m_yMin = a_top;
			m_width = a_width;
			m_height = a_height;
		}

		/// <summary>
		/// Read-only in this stub; Unity's Rect also lets these be set.
		/// </summary>
		public float xMin { get { return m_xMin; } }
		public float yMin { get { return m_yMin; } }
		public float width { get { return m_width; } }
		public float height { get { return m_height; } }
	}
}
