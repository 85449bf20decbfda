/*
 * Holds an actor in a disabled state until a condition stops passing, then plays a stop animation
 * and finishes when the animator leaves the matching transition state. Begin triggers the start
 * animation, turns off the NavMeshAgent and fires an optional start effect. Process polls the
 * condition each tick, and Complete restores the agent and fires the stop effect. Subclasses
 * supply effect names by overriding StartEffect and StopEffect.
 */
using UnityEngine;

public abstract class ActionDisabled : Action
{
	[SerializeField]
	private ConditionAND m_disabledCondition = null;

	[SerializeField]
	private string m_startAnimation;

	[SerializeField]
	private string m_stopAnimation;

	private bool m_isCompleting = false;

	public bool IsCompleting { get { return m_isCompleting; } }

	protected virtual string StartEffect { get { return null; } }

	protected virtual string StopEffect { get { return null; } }

	protected Controller Controller { get { return Actor.GetComponent<Controller>(); } }

	protected SageController Animator { get { return Controller.Animator; } }

	protected NavMeshAgent NavMeshAgent { get { return Actor.GetComponent<NavMeshAgent>(); } }

	protected Targetable Targetable { get { return Actor.GetComponent<Targetable>(); } }

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}

		SageController animator = Animator;
		if (animator != null && !string.IsNullOrEmpty(m_startAnimation))
		{
			animator.SendMessage("Trigger", m_startAnimation);
		}

		NavMeshAgent agent = NavMeshAgent;
		if (agent != null)
		{
			agent.enabled = false;
		}

		if (!string.IsNullOrEmpty(StartEffect))
		{
			var controller = Controller;
			controller.EffectSet.Trigger(StartEffect, controller.Model);
		}

		return true;
	}

	public override bool Process()
	{
		if (!base.Process())
		{
			return false;
		}
		
		// m_isCompleting makes this block run once, so later ticks skip it while the stop
		// animation plays. With a start animation of "Stunned" the watched state is
		// "Stunned_To_Idle", and its exit calls Complete through OnAnimationExit.
		if (!m_isCompleting && !CheckDisabledConditions())
		{
			m_isCompleting = true;
			Animator.SendMessage("Trigger", m_stopAnimation);
			Animator.SetStateExitedDelegate("Default", m_startAnimation + "_To_Idle", OnAnimationExit);
		}

		return true;
	}

	public override void Complete()
	{
		// Clears the exit delegate only when Process has registered one.
		if (m_isCompleting)
		{
			Animator.SetStateExitedDelegate("Default", m_startAnimation + "_To_Idle", null);
		}

		NavMeshAgent agent = NavMeshAgent;
		if (agent != null)
		{
			agent.enabled = true;
		}

		if (!string.IsNullOrEmpty(StopEffect))
		{
			var controller = Controller;
			controller.EffectSet.Trigger(StopEffect, controller.Model);
		}

		m_isCompleting = false;

		base.Complete();
	}

	bool CheckDisabledConditions()
	{
		// A missing condition counts as still disabled, so Process never starts the ending itself.
		if (m_disabledCondition == null)
		{
			return true;
		}

		return m_disabledCondition.DoCheck();
	}

	void OnAnimationExit()
	{
		Complete();
	}
}
