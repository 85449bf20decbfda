/*
 * Moves the actor that was hit by the queen attack. It first makes a short push away from the
 * hit's source, then a longer pull back toward it, and finally plays a stop animation whose exit
 * completes the action. Both movement phases run in Process from curves over time, moving the
 * NavMeshAgent each frame by the change in curve distance. The push animation's exit switches to
 * the pull by setting m_pullTime. Stop can come from the pull itself or from outside, and Complete
 * clears the phase state so the next Begin starts with a push.
 */
using UnityEngine;

public class ActionRangedRatmanQueenReaction : Action
{
	#region Fields

	[SerializeField]
	private float m_pushDistance = 1f;
	[SerializeField]
	private float m_pushDuration = .5f;
	[SerializeField]
	private AnimationCurve m_pushCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	[SerializeField]
	private float m_pullDistance = 13f;
	[SerializeField]
	private float m_pullDuration = 3f;
	[SerializeField]
	private AnimationCurve m_pullCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	[SerializeField]
	private float m_pullSeparation = 2f;
	[SerializeField]
	private string m_pushAnimation = "RatmanQueenReactionPush";
	[SerializeField]
	private string m_stopAnimation = "RatmanQueenReactionStop";
	[SerializeField]
	private string m_footLeft = "left_foot";
	[SerializeField]
	private string m_footRight = "right_foot";

	private Targetable m_target;
	/// <summary>
	/// Unit flat direction from the hit source to this actor; the push moves along it and the pull
	/// against it.
	/// </summary>
	private Vector3 m_direction;
	/// <summary>
	/// Curve distance already applied in the current phase, so each frame moves only the
	/// difference.
	/// </summary>
	private float m_lastDistance;
	private float m_pushTime;
	/// <summary>
	/// Null during the push; set to the pull's start time when the push animation exits.
	/// </summary>
	private float? m_pullTime;
	private bool m_stopping;

	#endregion

	#region Properties

	public bool IsPushing
	{
		get { return !m_pullTime.HasValue && !m_stopping; }
	}

	public bool IsPulling
	{
		get { return m_pullTime.HasValue && !m_stopping; }
	}

	public bool IsStopping
	{
		get { return !m_pullTime.HasValue && m_stopping; }
	}

	#endregion

	#region Overrides to Action

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}

		StimulusHit stimulusHit = this.Actor.ActiveStimulus as StimulusHit;
		// The target is the source of the hit that started this reaction, not a chosen enemy.
		m_target = stimulusHit.Effect.Source;

		PlayerController controller = this.Controller;
		controller.Stunned = null;
		controller.Prone = null;
		controller.Frozen = null;
		controller.Combat.ResetAttack();

		m_direction = this.Actor.transform.position - m_target.transform.position;
		m_direction.y = 0.0f;
		m_direction.Normalize();
		this.Actor.transform.rotation = Quaternion.LookRotation(-m_direction);

		m_pushTime = Time.time;
		this.NavMeshAgent.SetDestination(this.Actor.transform.position);
		// The agent is parked at its own position and stopped, so the actor is shifted only by the
		// manual Move calls in Process.
		this.NavMeshAgent.Stop();

		SageController animator = controller.Animator;
		if (animator != null)
		{
			animator.SendMessage("Trigger", m_pushAnimation);
			animator.SetStateExitedDelegate("Default", m_pushAnimation, OnPushAnimationExit);
			animator.SetStateExitedDelegate("Default", m_stopAnimation, OnStopAnimationExit);
		}
		return true;
	}

	public override bool Process()
	{
		if (!base.Process())
		{
			return false;
		}
		if (!m_stopping)
		{
			if (m_pullTime.HasValue)
			{
				float percentage = Mathf.Clamp01((Time.time - m_pullTime.Value) / m_pullDuration);
				// With the default linear curve, 13 units and 3 seconds, a point 1.5 seconds in
				// gives 0.5, so 6.5 units have been pulled in total.
				float newDistance = Mathf.Clamp01(m_pullCurve.Evaluate(percentage)) * m_pullDistance;

				float deltaDistance = newDistance - m_lastDistance;
				if (deltaDistance != 0)
				{
					Vector3 deltaMovement = -m_direction * deltaDistance;
					Transform transform = this.Actor.transform;

					NavMeshHit hitInfo;
					// The proposed position is traced on the navmesh; if the trace is blocked, the
					// actor moves only hitInfo.distance toward the target and stops.
					if (this.NavMeshAgent.Raycast(transform.position + deltaMovement, out hitInfo))
					{
						this.NavMeshAgent.Move(-m_direction * hitInfo.distance);
						this.Stop();
					}
					else
					{
						float distanceToTarget = Vector3.Distance(m_target.transform.position, transform.position);
						// If this step would bring the actor within m_pullSeparation of the
						// target, it is shortened to stop at that gap. For example, 2.5 units away
						// with a 0.8 step and a separation of 2 moves only 0.5; Max keeps the
						// actor still when it is already closer.
						if (distanceToTarget - deltaDistance <= m_pullSeparation)
						{
							deltaMovement = -m_direction * Mathf.Max(0f, distanceToTarget - m_pullSeparation);
							this.Stop();
						}
						this.NavMeshAgent.Move(deltaMovement);
					}
				}

				m_lastDistance = newDistance;
				this.Animator.SetFloat("Pull", percentage);

				// Reaching the end of the pull duration stops the pull if neither the blocker
				// check nor the separation check already did.
				if (percentage == 1f && !m_stopping)
				{
					this.Stop();
				}
			}
			else
			{
				float percentage = Mathf.Clamp01((Time.time - m_pushTime) / m_pushDuration);
				float newDistance = Mathf.Clamp01(m_pushCurve.Evaluate(percentage)) * m_pushDistance;

				float deltaDistance = newDistance - m_lastDistance;
				if (deltaDistance != 0)
				{
					Vector3 deltaMovement = m_direction * deltaDistance;
					this.NavMeshAgent.Move(deltaMovement);
				}

				m_lastDistance = newDistance;
				this.Animator.SetFloat("Push", percentage);
			}
		}
		return true;
	}

	public override void Complete()
	{
		SageController animator = this.Animator;
		if (animator != null)
		{
			animator.SetGlobalSpeed(1f);
			animator.SetStateExitedDelegate("Default", m_pushAnimation, null);
			animator.SetStateExitedDelegate("Default", m_stopAnimation, null);
			animator.SetFloat("Push", 0f);
			animator.SetFloat("Pull", 0f);
		}

		m_pullTime = null;
		m_lastDistance = 0f;
		m_stopping = false;

		base.Complete();
	}

	/// <summary>
	/// Picks the stop animation's foot from the current pose before triggering it; the stop
	/// animation's exit completes the action.
	/// </summary>
	public void Stop()
	{
		m_stopping = true;

		SageController animator = this.Animator;
		animator.SetFloat("Foot", this.CalculateFoot());
		animator.SendMessage("Trigger", m_stopAnimation);
	}

	#endregion

	#region Private

	private PlayerController Controller
	{
		get { return this.Actor.GetComponent<PlayerController>(); }
	}

	private SageController Animator
	{
		get { return this.Controller.Animator; }
	}

	private UnityEngine.NavMeshAgent NavMeshAgent
	{
		get { return this.Actor.GetComponent<UnityEngine.NavMeshAgent>(); }
	}

	private Targetable Targetable
	{
		get { return this.Actor.GetComponent<Targetable>(); }
	}

	private void OnPushAnimationExit()
	{
		m_pullTime = Time.time;
		m_lastDistance = 0f;
	}

	private void OnStopAnimationExit()
	{
		this.Complete();
	}

	/// <summary>
	/// Returns 0 when the left foot is further along the actor's forward axis than the right foot;
	/// otherwise, including ties, it returns 1.
	/// </summary>
	private float CalculateFoot()
	{
		PlayerController controller = this.Controller;

		Transform footLeft = controller.Model.FindAttachNode(m_footLeft);
		Transform footRight = controller.Model.FindAttachNode(m_footRight);

		Vector3 center = controller.transform.position;
		Vector3 forward = controller.transform.forward;

		float dotLeft = Vector3.Dot(forward, footLeft.position - center);
		float dotRight = Vector3.Dot(forward, footRight.position - center);

		if (dotLeft > dotRight)
		{
			return 0f;
		}

		return 1f;
	}

	#endregion
}
