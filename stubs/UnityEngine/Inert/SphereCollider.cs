// Stand-in for the Unity engine (UnityEngine.dll): SphereCollider.
namespace UnityEngine
{
	/// <summary>
	/// Stores size only; collides with nothing.
	/// </summary>
	public class SphereCollider : Collider
	{
		[SerializeField] private Vector3 m_center;
		[SerializeField] private float m_radius = 0.5f;

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public float radius { get { return m_radius; } set { m_radius = value; } }
	}
}
