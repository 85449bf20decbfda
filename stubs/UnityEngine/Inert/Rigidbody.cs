// Stand-in for the Unity engine (UnityEngine.dll): Rigidbody, keeps its values and is moved by nothing.
namespace UnityEngine
{
	/// <summary>
	/// Stores values without simulating: AddForceAtPosition does nothing, and ClosestPointOnBounds
	/// gives the transform position rather than Unity's nearest point on the collider bounds.
	/// </summary>
	public class Rigidbody : Component
	{
		[SerializeField] private bool m_isKinematic;
		[SerializeField] private bool m_useGravity = true;
		[SerializeField] private float m_mass = 1f;
		[SerializeField] private float m_drag;
		[SerializeField] private float m_angularDrag = 0.05f;
		[SerializeField] private RigidbodyInterpolation m_interpolation = RigidbodyInterpolation.None;
		[SerializeField] private CollisionDetectionMode m_collisionDetectionMode;
		[SerializeField] private RigidbodyConstraints m_constraints;

		public bool isKinematic { get { return m_isKinematic; } set { m_isKinematic = value; } }
		public bool useGravity { get { return m_useGravity; } set { m_useGravity = value; } }
		public float mass { get { return m_mass; } set { m_mass = value; } }
		public float drag { get { return m_drag; } set { m_drag = value; } }
		public float angularDrag { get { return m_angularDrag; } set { m_angularDrag = value; } }
		public RigidbodyInterpolation interpolation { get { return m_interpolation; } set { m_interpolation = value; } }
		public CollisionDetectionMode collisionDetectionMode { get { return m_collisionDetectionMode; } set { m_collisionDetectionMode = value; } }
		public RigidbodyConstraints constraints { get { return m_constraints; } set { m_constraints = value; } }

		public Vector3 ClosestPointOnBounds(Vector3 a_position)
		{
			return transform.position;
		}

		public void AddForceAtPosition(Vector3 a_force, Vector3 a_position, ForceMode a_mode)
		{
		}
	}
}
