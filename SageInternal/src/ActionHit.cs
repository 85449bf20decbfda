/*
 * Plays a hit reaction on an actor whose active stimulus is a StimulusHit. Begin clears older
 * stun, prone and freeze states, stops navigation, starts the hit animation and an optional
 * animator slowdown. Each frame, Process then pushes the actor along the flattened hit direction
 * and turns it, sampling curves by elapsed time over m_duration. The action ends when the hit
 * animation exits, or when the transition animation exits if that one was registered. Complete
 * resets animator speed and removes the exit delegates.
 */
using System.Collections;
using UnityEngine;

public class ActionHit : Action
{
	[SerializeField]
	private float m_distance = 1f;

	[SerializeField]
	private float m_duration = 0.5f;

	[SerializeField]
	private float m_angle;

	[SerializeField]
	private AnimationCurve m_translationCurve;

	[SerializeField]
	private AnimationCurve m_rotationCurve;

	[SerializeField]
	private bool m_ignoreFacing;

	[SerializeField]
	private bool m_ignoreMoving;

	[SerializeField]
	private bool m_isKnockdown;

	[SerializeField]
	private string m_animationStateMachine = "Default";

	[SerializeField]
	private string m_animation = "Hit";

	[SerializeField]
	private string m_transitionAnimation = "Hit_To_Idle";

	private Vector3 m_origin;

	private Vector3 m_direction;

	private float m_time;

	private bool m_waitForTransitionAnimation;

	public bool IsKnockdown => m_isKnockdown;

	/// <summary>
	/// An empty animation name skips all animator setup in Begin and the delegate cleanup in
	/// Complete, so no animation exit will finish the action.
	/// </summary>
	protected bool IgnoreAnimation => string.IsNullOrEmpty(m_animation);

	private Controller Controller => base.Actor.GetComponent<Controller>();

	private SageController Animator => Controller.Animator;

	private UnityEngine.NavMeshAgent NavMeshAgent => base.Actor.GetComponent<UnityEngine.NavMeshAgent>();

	private Targetable Targetable => base.Actor.GetComponent<Targetable>();

	private void OnDrawGizmosSelected()
	{
		if (IsRunning)
		{
			Gizmos.matrix = Matrix4x4.identity;
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine(base.Actor.transform.position, NavMeshAgent.destination);
		}
	}

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}
		m_time = Time.time;
		StimulusHit stimulusHit = base.Actor.ActiveStimulus as StimulusHit;
		Controller controller = Controller;
		// A status whose Time equals this hit's Time was set by this same hit and is kept; an
		// older one is cleared.
		if (controller.IsStunned(0f) && stimulusHit.Time != controller.Stunned.Value.Time)
		{
			controller.Stunned = null;
		}
		if (controller.IsProne(0f) && stimulusHit.Time != controller.Prone.Value.Time)
		{
			controller.Prone = null;
		}
		if (controller.IsFrozen(0f) && stimulusHit.Time != controller.Frozen.Value.Time)
		{
			controller.Frozen = null;
		}
		if (base.Categories != 0 && controller is PlayerController playerController && playerController != null)
		{
			playerController.Combat.ResetAttack();
		}
		m_origin = base.Actor.transform.position;
		m_direction = stimulusHit.Direction;
		// Flattened to the horizontal plane so the push and the facing in Process do not tilt the
		// actor.
		m_direction.y = 0f;
		m_direction.Normalize();
		if (!m_ignoreMoving)
		{
			NavMeshAgent.SetDestination(base.Actor.transform.position);
			NavMeshAgent.Stop();
		}
		SageController animator = controller.Animator;
		if (animator != null && !IgnoreAnimation)
		{
			float hitAngle = stimulusHit.CalculateAngle(controller.transform);
			// Hit is reset to 0 here and then advanced to the elapsed fraction in Process.
			animator.SetFloat("Hit", 0f);
			animator.SetFloat("HitDirection", hitAngle);
			animator.SendMessage("Trigger", m_animation);
			animator.SetStateExitedDelegate(m_animationStateMachine, m_animation, OnAnimationExit);
			if (!string.IsNullOrEmpty(m_transitionAnimation))
			{
				// Only when this registration succeeds does OnAnimationExit leave completion to
				// the transition animation's exit.
				m_waitForTransitionAnimation = animator.SetStateExitedDelegate(m_animationStateMachine, m_transitionAnimation, OnTransitionAnimationExit);
			}
		}
		string targetSlowdownId = stimulusHit.Effect.TargetSlowdownId;
		if (!string.IsNullOrEmpty(targetSlowdownId))
		{
			StartCoroutine(DoSlowdown(targetSlowdownId));
		}
		return true;
	}

	public override bool Process()
	{
		if (!base.Process())
		{
			return false;
		}
		// Not clamped: with m_duration 0.5 and 0.25 seconds elapsed, progress is 0.5, and after
		// 0.5 seconds it rises past 1, so the curves are then evaluated past that point.
		float progress = (Time.time - m_time) / m_duration;
		SageController animator = Animator;
		if (animator != null)
		{
			animator.SetFloat("Hit", progress);
		}
		UnityEngine.NavMeshAgent navMeshAgent = NavMeshAgent;
		Transform agentTransform = navMeshAgent.transform;
		if (!m_ignoreMoving)
		{
			float translation = m_translationCurve.Evaluate(progress);
			Vector3 targetPosition = m_origin + m_direction * (translation * m_distance);
			// The target is measured from m_origin, so moving by the difference keeps the actor on
			// the curve instead of adding up steps; with distance 1 and a curve value of 0.5 the
			// actor sits half a unit from the origin along the hit direction.
			Vector3 amount = targetPosition - agentTransform.position;
			navMeshAgent.Move(amount);
		}
		if (!m_ignoreFacing)
		{
			float twist = m_rotationCurve.Evaluate(progress);
			// Faces back toward where the hit came from, then yaws by the rotation curve value
			// times m_angle degrees.
			Quaternion rotation = Quaternion.LookRotation(-m_direction) * Quaternion.Euler(0f, twist * m_angle, 0f);
			agentTransform.rotation = rotation;
		}
		return true;
	}

	public override void Complete()
	{
		SageController animator = Animator;
		if (animator != null)
		{
			// Speed is restored here because StopAllCoroutines below can interrupt DoSlowdown
			// before it resets the speed itself.
			animator.SetGlobalSpeed(1f);
		}
		if (animator != null && !IgnoreAnimation)
		{
			animator.SetStateExitedDelegate(m_animationStateMachine, m_animation, null);
			if (m_waitForTransitionAnimation)
			{
				animator.SetStateExitedDelegate(m_animationStateMachine, m_transitionAnimation, null);
			}
		}
		StopAllCoroutines();
		base.Complete();
	}

	private void OnAnimationExit()
	{
		// When a transition animation was registered, finishing is left to
		// OnTransitionAnimationExit.
		if (!m_waitForTransitionAnimation)
		{
			if (base.PostStimulii)
			{
				PostCustomStimulus();
			}
			else
			{
				Complete();
			}
		}
	}

	private void OnTransitionAnimationExit()
	{
		if (base.PostStimulii)
		{
			PostCustomStimulus();
		}
		else
		{
			Complete();
		}
	}

	private IEnumerator DoSlowdown(string a_slowdownId)
	{
		SageController animator = Animator;
		if (animator != null)
		{
			HitSlowdown hitSlowdown = CombatManager.Instance.GetHitSlowdown(a_slowdownId);
			if (hitSlowdown != null)
			{
				// The slowdown speed lasts hitSlowdown.Duration seconds before being set back to
				// 1.
				animator.SetGlobalSpeed(hitSlowdown.Speed);
				yield return new WaitForSeconds(hitSlowdown.Duration);
				animator.SetGlobalSpeed(1f);
			}
		}
	}
}
