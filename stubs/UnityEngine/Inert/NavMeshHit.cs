// Stand-in for the Unity engine (UnityEngine.dll): NavMeshHit.
namespace UnityEngine
{
	/// <summary>
	/// Never filled here; every field stays zero.
	/// </summary>
	public struct NavMeshHit
	{
		private Vector3 m_position;
		private Vector3 m_normal;
		private float m_distance;
		private int m_mask;

		public Vector3 position { get { return m_position; } }
		public Vector3 normal { get { return m_normal; } }
		public float distance { get { return m_distance; } }
		public int mask { get { return m_mask; } }
	}
}
