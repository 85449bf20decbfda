// Stand-in for the Unity engine (UnityEngine.dll): LineRenderer, keeps its points and colours.
namespace UnityEngine
{
	/// <summary>
	/// Draws nothing, unlike Unity; its point array stays at two entries.
	/// </summary>
	public class LineRenderer : Renderer
	{
		[SerializeField] private Vector3[] m_positions = new Vector3[2];
		[SerializeField] private Color m_startColor = Color.white;
		[SerializeField] private Color m_endColor = Color.white;
		[SerializeField] private bool m_useWorldSpace = true;

		public bool useWorldSpace { get { return m_useWorldSpace; } set { m_useWorldSpace = value; } }

		public void SetPosition(int a_index, Vector3 a_position)
		{
			m_positions[a_index] = a_position;
		}

		public void SetColors(Color a_start, Color a_end)
		{
			m_startColor = a_start;
			m_endColor = a_end;
		}
	}
}
