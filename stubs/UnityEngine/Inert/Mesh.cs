// Stand-in for the Unity engine (UnityEngine.dll): Mesh, keeps its arrays.
namespace UnityEngine
{
	/// <summary>
	/// SetTriangles ignores the submesh index, so there is one shared triangle list; Unity keeps
	/// one per submesh.
	/// </summary>
	public class Mesh : Object
	{
		[SerializeField] private Vector3[] m_vertices = new Vector3[0];
		[SerializeField] private int[] m_triangles = new int[0];
		[SerializeField] private Vector2[] m_uv = new Vector2[0];
		[SerializeField] private Color[] m_colors = new Color[0];

		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])value.Clone(); } }
		public int[] triangles { get { return (int[])m_triangles.Clone(); } set { m_triangles = (int[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_uv.Clone(); } set { m_uv = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])m_colors.Clone(); } set { m_colors = (Color[])value.Clone(); } }

		public void SetTriangles(int[] a_triangles, int a_submesh)
		{
			m_triangles = (int[])a_triangles.Clone();
		}

		public void Clear()
		{
			m_vertices = new Vector3[0];
			m_triangles = new int[0];
			m_uv = new Vector2[0];
			m_colors = new Color[0];
		}
	}
}
