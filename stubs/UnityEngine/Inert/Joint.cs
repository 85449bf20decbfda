// Stand-in for the Unity engine (UnityEngine.dll): Joint, keeps its values and joins nothing.
namespace UnityEngine
{
	/// <summary>
	/// Only stores its settings; unlike Unity, it constrains nothing and never breaks.
	/// </summary>
	public class Joint : Component
	{
		[SerializeField] private Rigidbody m_connectedBody;
		[SerializeField] private Vector3 m_anchor;
		[SerializeField] private Vector3 m_axis = Vector3.right;
		[SerializeField] private float m_breakForce = float.PositiveInfinity;
		[SerializeField] private float m_breakTorque = float.PositiveInfinity;

		public Rigidbody connectedBody { get { return m_connectedBody; } set { m_connectedBody = value; } }
		public Vector3 anchor { get { return m_anchor; } set { m_anchor = value; } }
		public Vector3 axis { get { return m_axis; } set { m_axis = value; } }
		public float breakForce { get { return m_breakForce; } set { m_breakForce = value; } }
		public float breakTorque { get { return m_breakTorque; } set { m_breakTorque = value; } }
	}
}
