/*
 * Wanders an object over the navigation mesh. After the initial delay it picks a random horizontal
 * heading, and picks a new one after each random interval within m_moveDuration. Each frame it
 * accelerates toward the heading. A step blocked by a navmesh edge is cut back by the hit distance
 * and, when heading into the edge, the heading is reflected off it.
 */
using UnityEngine;

public class RandomNavMover : MonoBehaviour
{
	[SerializeField]
	private float m_initialDelay = 2.0f;

	private Vector3 m_direction;

	private Vector3 m_velocity;

	[SerializeField]
	private Vector2 m_moveDuration = new Vector2(1f, 3f);

	[SerializeField]
	private float m_acceleration = 10f;

	[SerializeField]
	private float m_maxVelocity = 5f;

	void Start()
	{
		Invoke("ChooseDirection", m_initialDelay);
	}

	void Update()
	{
		m_velocity += m_direction * m_acceleration * Time.deltaTime;
		float speed = m_velocity.magnitude;
		// Normalizing and then rescaling caps the speed but keeps the direction; for example,
		// length 7 with a maximum of 5 becomes 5.
		m_velocity.Normalize();
		m_velocity *= Mathf.Min(speed, m_maxVelocity);

		Vector3 delta = m_velocity * Time.deltaTime;
		Vector3 targetPosition = transform.position + delta;

		NavMeshHit hit;
		if (NavMesh.Raycast(transform.position, targetPosition, out hit, 1))
		{
			targetPosition = transform.position + delta * hit.distance;
			if (Vector3.Dot(m_direction, hit.normal) < 0f)
			{
				Vector3 reflection = Vector3.Reflect(m_direction, hit.normal);
				m_direction = reflection;
			}
		}

		// The target is snapped onto the mesh within 0.1 units; if no point is found, the object
		// stays put this frame.
		if (NavMesh.SamplePosition(targetPosition, out hit, 0.1f, 1))
		{
			transform.position = hit.position;
		}
	}

	void ChooseDirection()
	{
		float y = UnityEngine.Random.Range(0f, 360f);
		m_direction = Quaternion.Euler(0f, y, 0f) * Vector3.forward;
		Invoke("ChooseDirection", UnityEngine.Random.Range(m_moveDuration.x, m_moveDuration.y));
	}
}
