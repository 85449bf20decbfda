// Stand-in for the Unity engine (UnityEngine.dll): NavMeshTriangulation of an empty navmesh.
namespace UnityEngine
{
	public struct NavMeshTriangulation
	{
		private Vector3[] m_vertices;
		private int[] m_indices;

		internal NavMeshTriangulation(Vector3[] a_vertices, int[] a_indices)
		{
			m_vertices = a_vertices;
			m_indices = a_indices;
		}

		public Vector3[] vertices { get { return m_vertices; } }
		public int[] indices { get { return m_indices; } }
	}
}
