/*
 * Plays the reaper's darkness animation and spawns a copy of the darkness prefab when that state
 * sends a "hit" animation event; the state's exit completes the action. The animation-event
 * subscription and the exit delegate are set in Begin and removed in Complete, so a finished
 * action doesn't react to later events.
 */
using UnityEngine;

public class ActionReaperDarkness : Action
{
	#region Fields

	[SerializeField]
	private string m_animation = "Darkness";
	[SerializeField]
	private ReaperDarkness m_darknessPrefab;

	#endregion

	#region Overrides to Action

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}

		SageController animator = this.Animator;
		if (animator != null)
		{
			animator.SendMessage("Trigger", m_animation);
			animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);

			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
			animatorEvents.OnAnimationEvent += OnAnimationEvent;
		}
		return true;
	}

	public override void Complete()
	{
		SageController animator = this.Animator;
		if (animator != null)
		{
			animator.SetStateExitedDelegate("Default", m_animation, null);

			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
			animatorEvents.OnAnimationEvent -= OnAnimationEvent;
		}

		base.Complete();
	}

	#endregion

	#region Private

	private ReaperController Controller
	{
		get { return this.Actor.GetComponent<ReaperController>(); }
	}

	private SageController Animator
	{
		get { return this.Controller.Animator; }
	}

	private Targetable Targetable
	{
		get { return this.Actor.GetComponent<Targetable>(); }
	}

	private void OnAnimationExit()
	{
		this.Complete();
	}

	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		// Ignores events raised by other animator states.
		if (!a_animatorEvents.IsEventFromState(m_animation, a_animationEvent))
		{
			return;
		}

		switch(a_animationEvent.stringParameter)
		{
			case "hit":
			{
				this.OnHit();
				break;
			}
		}
	}

	private void OnHit()
	{
		// Instantiated with no position or parent, so the copy takes the prefab's own transform.
		GameObject.Instantiate(m_darknessPrefab);
	}

	#endregion
}
