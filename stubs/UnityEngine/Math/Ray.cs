// Stand-in for the Unity engine (UnityEngine.dll): Ray.
namespace UnityEngine
{
	public struct Ray
	{
		private Vector3 m_origin;
		private Vector3 m_direction;

		public Ray(Vector3 a_origin, Vector3 a_direction)
		{
			m_origin = a_origin;
			m_direction = a_direction.normalized;
		}
	}
}
