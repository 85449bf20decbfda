/*
 * Plays a one-shot animation on the actor. Begin triggers it and subscribes to its exit and its
 * animation events. A "hit" event from that state posts the custom stimulus. The state's exit
 * completes the action, which unhooks both callbacks.
 */
using UnityEngine;

public class ActionJackStartAI : Action
{
	[SerializeField]
	private string m_animation = "Jack";

	private AIController Controller => base.Actor.GetComponent<AIController>();

	private SageController Animator => Controller.Animator;

	private Targetable Targetable => base.Actor.GetComponent<Targetable>();

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}
		SageController animator = Animator;
		animator.SendMessage("Trigger", m_animation);
		animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);
		AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
		animatorEvents.OnAnimationEvent += OnAnimationEvent;
		return true;
	}

	public override void Complete()
	{
		SageController animator = Animator;
		// Clearing the delegate and unsubscribing stop a later exit or event from reaching this
		// completed action.
		animator.SetStateExitedDelegate("Default", m_animation, null);
		AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
		animatorEvents.OnAnimationEvent -= OnAnimationEvent;
		base.Complete();
	}

	private void OnAnimationExit()
	{
		Complete();
	}

	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		// Events raised by other animator states are ignored.
		if (a_animatorEvents.IsEventFromState(m_animation, a_animationEvent))
		{
			switch (a_animationEvent.stringParameter)
			{
			case "hit":
				OnHit();
				break;
			}
		}
	}

	private void OnHit()
	{
		PostCustomStimulus();
	}
}
