// Stand-in for the Unity engine (UnityEngine.dll): NavMeshAgent on an empty navmesh: it keeps its settings and destination and moves only by Move.
namespace UnityEngine
{
	/// <summary>
	/// Stores settings and destination but never plans a path: hasPath is false, SetDestination
	/// returns false, and Move shifts the transform freely, whereas Unity keeps the agent on the
	/// navmesh.
	/// </summary>
	public class NavMeshAgent : Behaviour
	{
		private Vector3 m_destination;
		[SerializeField] private float m_speed = 3.5f;
		[SerializeField] private float m_radius = 0.5f;
		[SerializeField] private float m_height = 2f;
		[SerializeField] private int m_walkableMask = -1;
		[SerializeField] private bool m_updateRotation = true;
		[SerializeField] private ObstacleAvoidanceType m_obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;

		public float speed { get { return m_speed; } set { m_speed = value; } }
		public float radius { get { return m_radius; } set { m_radius = value; } }
		public float height { get { return m_height; } set { m_height = value; } }
		public int walkableMask { get { return m_walkableMask; } set { m_walkableMask = value; } }
		public bool updateRotation { get { return m_updateRotation; } set { m_updateRotation = value; } }
		public ObstacleAvoidanceType obstacleAvoidanceType { get { return m_obstacleAvoidanceType; } set { m_obstacleAvoidanceType = value; } }
		public Vector3 destination { get { return m_destination; } set { m_destination = value; } }
		public NavMeshPath path { get { return new NavMeshPath(); } }
		public bool hasPath { get { return false; } }
		public Vector3 steeringTarget { get { return transform.position; } }

		public bool SetDestination(Vector3 a_target)
		{
			m_destination = a_target;
			return false;
		}

		public void Move(Vector3 a_offset)
		{
			transform.position = transform.position + a_offset;
		}

		public void Stop()
		{
		}

		public bool Raycast(Vector3 a_targetPosition, out NavMeshHit a_hit)
		{
			a_hit = new NavMeshHit();
			return false;
		}

		public bool CalculatePath(Vector3 a_targetPosition, NavMeshPath a_path)
		{
			a_path.ClearCorners();
			return false;
		}
	}
}
