// Stand-in for the Unity engine (UnityEngine.dll): Bounds (an axis-aligned box).
namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, center, size and extents cannot be read or set here.
	/// </summary>
	public struct Bounds
	{
		private Vector3 m_center;
		private Vector3 m_extents;

		public Bounds(Vector3 a_center, Vector3 a_size)
		{
			m_center = a_center;
			m_extents = a_size * 0.5f;
		}

		public Vector3 min { get { return m_center - m_extents; } }
		public Vector3 max { get { return m_center + m_extents; } }

		public bool Contains(Vector3 a_point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			return a_point.x >= lo.x && a_point.y >= lo.y && a_point.z >= lo.z && a_point.x <= hi.x && a_point.y <= hi.y && a_point.z <= hi.z;
		}

		public void Encapsulate(Bounds a_bounds)
		{
			Vector3 lo = Vector3.Min(min, a_bounds.min);
			Vector3 hi = Vector3.Max(max, a_bounds.max);
			m_center = (lo + hi) * 0.5f;
			m_extents = (hi - lo) * 0.5f;
		}
	}
}
