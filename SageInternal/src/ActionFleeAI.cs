/*
 * Keeps an AI actor moving away from its target by picking a new destination every m_interval
 * seconds. The candidates are the nav points the level returns for the target's position and
 * m_distanceFromAttacker. Points inside the player camera's frustum are preferred, with all points
 * as the fallback, and the one nearest the actor is chosen. Process sets agent speed and drives
 * MoveSpeed from whether the agent has a path. Complete zeroes MoveSpeed and cancels the repeating
 * search. The editor gizmo draws the same candidates around the player, yellow when in view and
 * red otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionFleeAI : Action
{
	[SerializeField]
	private Vector2 m_distanceFromAttacker;

	[SerializeField]
	private float m_interval = 1.0f;

	private List<Vector3> m_destinationQuery = new List<Vector3>();

	AIController Controller { get { return Actor.GetComponent<AIController>(); } }

	SageController Animator { get { return Controller.Animator; } }

	NavMeshAgent NavMeshAgent { get { return Actor.GetComponent<NavMeshAgent>(); } }

	Targetable Targetable { get { return Actor.GetComponent<Targetable>(); } }

	void OnDrawGizmosSelected()
	{
		if(Actor && PlayerController.Instance)
		{
			Gizmos.matrix = Matrix4x4.identity;

			var potentialPositions = LevelManager.Instance.CurrentLevel.GetNavPointsInRange(PlayerController.Instance.transform.position, m_distanceFromAttacker);
			foreach (var potentialPosition in potentialPositions)
			{
				var bounds = new Bounds(potentialPosition, Vector3.zero);

				if (PlayerCamera.Instance.IsWithinFrustum(bounds))
				{
					Gizmos.color = Color.yellow;
				}
				else
				{
					Gizmos.color = Color.red;
				}

				Gizmos.DrawCube(potentialPosition, Vector3.one * 0.1f);
			}
		}
	}

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}
		
		FindFleeDestination();

		return true;
	}

	public override bool Process()
	{
		if (!base.Process())
		{
			return false;
		}

		AIController controller = Controller;
		NavMeshAgent agent = NavMeshAgent;

		agent.speed = controller.CalculateMoveSpeed();

		SageController animator = Animator;
		// MoveSpeed is either 1 or 0, based only on hasPath.
		animator.SetFloat("MoveSpeed", agent.hasPath ? (1.0f) : (0.0f));
		animator.SetFloat("MoveDirection", 0.0f);

		return true;
	}

	public override void Complete()
	{
		SageController animator = Animator;
		if (animator != null)
		{
			animator.SetFloat("MoveSpeed", 0.0f);
		}

		CancelInvoke();

		base.Complete();
	}

	void FindFleeDestination()
	{
		// Scheduling the next call first keeps the search repeating even when this call returns
		// early. CancelInvoke in Complete is what ends it.
		Invoke("FindFleeDestination", m_interval);

		var agent = NavMeshAgent;
		var controller = Controller;

		// No target, so don't flee
		if (!controller.Target)
		{
			agent.SetDestination(Actor.transform.position);
			agent.Stop();
			return;
		}

		var currentLevel = LevelManager.Instance.CurrentLevel;

		var potentialPositions = currentLevel.GetNavPointsInRange(controller.Target.transform.position, m_distanceFromAttacker);
		foreach (var potentialPosition in potentialPositions)
		{
			var bounds = new Bounds(potentialPosition, Vector3.zero);

			if (PlayerCamera.Instance.IsWithinFrustum(bounds))
			{
				// Visible position
				m_destinationQuery.Add(potentialPosition);
			}
		}

		// No valid position found, so take any
		if (m_destinationQuery.Count == 0 && potentialPositions.Count > 0)
		{
			// Used only when no candidate is on screen.
			m_destinationQuery.AddRange(potentialPositions);
		}

		if (m_destinationQuery.Count > 0)
		{
			// Calculate goal closest to actor within list
			float closestDist = float.MaxValue;
			Vector3 bestPosition = Vector3.zero;
			Vector3 actorPosition = controller.transform.position;
			// Picks by straight-line distance, not path length; on a tie the earlier entry wins.
			for (int i = 0; i < m_destinationQuery.Count; ++i)
			{
				float currDist = Vector3.Distance(actorPosition, m_destinationQuery[i]);
				if (currDist < closestDist)
				{
					closestDist = currDist;
					bestPosition = m_destinationQuery[i];
				}
			}

			agent.SetDestination(bestPosition);
		}
		else
		{
			agent.SetDestination(Actor.transform.position);
			agent.Stop();
		}

		// The list is kept between calls and must be emptied here, so old candidates don't join
		// the next search.
		m_destinationQuery.Clear();
	}
}
