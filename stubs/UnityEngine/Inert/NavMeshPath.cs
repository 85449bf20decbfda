// Stand-in for the Unity engine (UnityEngine.dll): NavMeshPath; no path is ever found, so it stays empty.
namespace UnityEngine
{
	public class NavMeshPath
	{
		private Vector3[] m_corners = new Vector3[0];
		private NavMeshPathStatus m_status = NavMeshPathStatus.PathInvalid;

		public Vector3[] corners { get { return (Vector3[])m_corners.Clone(); } }
		public NavMeshPathStatus status { get { return m_status; } }

		internal void ClearCorners()
		{
			m_corners = new Vector3[0];
			m_status = NavMeshPathStatus.PathInvalid;
		}
	}
}
