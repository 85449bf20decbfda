// Stand-in for the Unity engine (UnityEngine.dll): Collider, keeps its values and touches nothing.
namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] private bool m_enabled = true;
		[SerializeField] private bool m_isTrigger;
		[SerializeField] private PhysicMaterial m_material;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool isTrigger { get { return m_isTrigger; } set { m_isTrigger = value; } }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public PhysicMaterial material
		{
			get
			{
				if (m_material == null)
				{
					m_material = new PhysicMaterial();
				}
				return m_material;
			}
			set { m_material = value; }
		}

		public bool Raycast(Ray a_ray, out RaycastHit a_hit, float a_distance)
		{
			a_hit = new RaycastHit();
			// Never hits, unlike Unity, which tests the ray against the collider's shape.
			return false;
		}
	}
}
