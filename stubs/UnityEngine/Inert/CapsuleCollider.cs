// Stand-in for the Unity engine (UnityEngine.dll): CapsuleCollider.
namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		[SerializeField] private Vector3 m_center;
		[SerializeField] private float m_radius = 0.5f;
		[SerializeField] private float m_height = 2f;
		[SerializeField] private int m_direction = 1;

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public float radius { get { return m_radius; } set { m_radius = value; } }
		public float height { get { return m_height; } set { m_height = value; } }
		public int direction { get { return m_direction; } set { m_direction = value; } }
	}
}
