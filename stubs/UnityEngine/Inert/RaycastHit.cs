// Stand-in for the Unity engine (UnityEngine.dll): RaycastHit.
namespace UnityEngine
{
	public struct RaycastHit
	{
		private Collider m_collider;
		private float m_distance;
		private Vector3 m_point;

		public Collider collider { get { return m_collider; } }
		public float distance { get { return m_distance; } }
		public Vector3 point { get { return m_point; } }
	}
}
