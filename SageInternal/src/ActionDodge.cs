/*
 * Moves the player a fixed distance along the stick direction on a frame-based schedule while
 * turning to face that way. Begin fixes the direction, stops the NavMeshAgent, triggers the dodge
 * animation and stores start times. Each tick, Process turns elapsed time into progress for
 * movement and for turning. Animation events toggle ducking and open the transition window.
 * Leaving the dodge state calls Complete, which resets per-dodge state and unhooks the animator.
 */
using UnityEngine;

public class ActionDodge : Action, IActionTransition
{
	[SerializeField]
	private float m_distance = 5.0f;

	[SerializeField]
	private int m_moveFrames = 34;

	[SerializeField]
	private AnimationCurve m_moveCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);

	[SerializeField]
	private int m_moveStartFrame = 0;

	[SerializeField]
	private int m_turnFrames = 4;

	[SerializeField]
	private int m_turnStartFrame = 0;

	[SerializeField]
	private string m_animation = "Dodge";

	private Vector3 m_direction;
	private Quaternion m_turnFrom;
	private float m_distanceToTravel = 0.0f;
	private float m_lastDistance = 0.0f;
	private float m_moving = 0.0f;
	private float m_turning = 0.0f;
	private float m_turningAngle = 0;
	private bool m_isDucking = false;
	private bool m_canTransition = false;

    public bool IsDucking { get { return m_isDucking; } }

	PlayerController Controller { get { return Actor.GetComponent<PlayerController>(); } }

	SageController Animator { get { return Controller.Animator; } }

	NavMeshAgent NavMeshAgent { get { return Actor.GetComponent<NavMeshAgent>(); } }

	Targetable Targetable { get { return Actor.GetComponent<Targetable>(); } }

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}

		Vector2 input = InputManager.Instance.GetRelativeAxis(InputAxis.Move);
		// Zero stick input normalizes to a zero vector, so the actor's current facing is used
		// instead.
		m_direction = new Vector3(input.x, 0.0f, input.y).normalized;
		if (m_direction.magnitude == 0.0f)
		{
			m_direction = Actor.transform.forward;
		}

		m_distanceToTravel = m_distance;
		NavMeshAgent.SetDestination(Actor.transform.position);
		NavMeshAgent.Stop();

		var animator = Animator;
		animator.SendMessage("Trigger", m_animation);
		animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);

		var animatorEvents = AnimatorEvents.Get(animator);
		animatorEvents.OnAnimationEvent += OnAnimationEvent;

		// Frame counts assume 30 frames per second: a start frame of 6 delays movement by 0.2
		// seconds.
		m_moving = Time.time + (m_moveStartFrame / 30.0f);
		m_turning = Time.time + (m_turnStartFrame / 30.0f);

		Vector3 turnDirection = new Vector3(m_direction.x, 0.0f, m_direction.z).normalized;
		// This angle decides in TurnToProgress whether to slerp from m_turnFrom or to rotate at a
		// fixed rate.
		m_turningAngle = Vector3.Angle(Actor.transform.forward, turnDirection);
		m_turnFrom = Actor.transform.rotation;

		return true;
	}

	public override bool Process()
	{
		if (!base.Process())
		{
			return false;
		}

		// With the default 34 frames the move lasts about 1.13 seconds. Progress is clamped, so
		// ticks before the start stay at 0 and ticks after the end stay at 1.
		float moveDuration = m_moveFrames / 30.0f;

		float moveProgress = Mathf.Clamp01((Time.time - m_moving) / moveDuration);
		MoveToProgress(moveProgress);

		float turnDuration = m_turnFrames / 30.0f;

		float turnProgress = Mathf.Clamp01((Time.time - m_turning) / turnDuration);
		TurnToProgress(turnProgress);

		return true;
	}

	public override void Complete()
	{
		m_lastDistance = 0.0f;
		m_isDucking = false;
		m_canTransition = false;

		var animator = Animator;
		animator.SetStateExitedDelegate("Default", m_animation, null);

		var animatorEvents = AnimatorEvents.Get(animator);
		animatorEvents.OnAnimationEvent -= OnAnimationEvent;

		base.Complete();
	}

	private void MoveToProgress(float a_progress)
	{
		float progress = Mathf.Clamp01(m_moveCurve.Evaluate(a_progress));
		float currentDistance = progress * m_distanceToTravel;
		// Moves only the increment since the last tick: with distance 5 and a curve value rising
		// from 0.2 to 0.5, currentDistance goes from 1.0 to 2.5 and the agent moves 1.5.
		// m_lastDistance is reset in Complete so the next dodge starts from zero.
		float distanceToMove = currentDistance - m_lastDistance;

		// Check if there is something to do.
		if (distanceToMove != 0.0f)
		{
			Vector3 moveDirection = m_direction * distanceToMove;

			var agent = NavMeshAgent;
			agent.Move(moveDirection);
		}

		// Update distance.
		m_lastDistance = currentDistance;
	}

	private void TurnToProgress(float a_progress)
	{
		Transform actor = Actor.transform;
		Vector3 flatDirection = new Vector3(m_direction.x, 0.0f, m_direction.z).normalized;
		Quaternion goal = Quaternion.LookRotation(flatDirection);

		// Only slerp angles outside the turn speed bounds, otherwise let rotate handle it naturally.
		if (m_turningAngle > 60.0f)
		{
			actor.rotation = Quaternion.Slerp(m_turnFrom, goal, a_progress);
		}
		else
		{
			actor.rotation = Quaternion.RotateTowards(actor.rotation, goal, 360.0f * Time.deltaTime);
		}
	}

	void OnAnimationExit()
	{
		Complete();
	}

	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		// Ignores events raised by other animator states.
		if (!a_animatorEvents.IsEventFromState(m_animation, a_animationEvent))
		{
			return;
		}

		switch (a_animationEvent.stringParameter)
		{
			case "duck_start":
				{
					m_isDucking = true;
					break;
				}
			case "duck_stop":
				{
					m_isDucking = false;
					break;
				}
			case "transition":
				{
					m_canTransition = true;
					break;
				}
		}
	}

	public bool CanTransition { get { return m_canTransition; } }

	public bool HasReachedPointOfNoReturn { get { return true; } }
}
