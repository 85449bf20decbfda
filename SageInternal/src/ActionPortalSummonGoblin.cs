/*
 * Plays a summon animation on an AI actor and posts a custom stimulus when the animation's hit
 * event fires. Begin triggers the animation, hooks the state-exit and animation-event callbacks,
 * and raises both the actor's invulnerability count and the shared PortalManager summoning count;
 * Complete undoes each of these and runs when the animation state exits. Check allows scheduling
 * only after the encounter's duration has elapsed, while no summon is in progress anywhere, and
 * when at least one portal lies within m_range.
 */
using System.Collections.Generic;
using UnityEngine;

//=================================================================================================
public class ActionPortalSummonGoblin : Action, IActionCondition
{
	//-----------------------------------------------------------------------------------
	// Types:
	//-----------------------------------------------------------------------------------

	//-----------------------------------------------------------------------------------
	// Data:
	//-----------------------------------------------------------------------------------
    [SerializeField]
    private string	m_animation	= "Summon";
	/// <summary>
	/// Distance band passed to PortalManager when listing portals near the actor, used by both
	/// Check and PortalTransform.
	/// </summary>
	[SerializeField]
	private Vector2	m_range		= new Vector2(5.0f, 15.0f);

	//-----------------------------------------------------------------------------------
	// Public:
	//-----------------------------------------------------------------------------------

	public Transform PortalTransform
	{
		get
		{
			List<Transform> portalTransforms = PortalManager.Instance.GetPortalTransformsInRange(transform.position, m_range);
			// Random.Range with ints excludes the maximum, so the index spans 0 to Count - 1;
			// Check rejects the action when the list is empty.
			int index = Random.Range(0, portalTransforms.Count);

			return portalTransforms[index];
		}
	}

	//-----------------------------------------------------------------------------------
	public override bool Begin()
	{
		if(!base.Begin())
		{
			return false;
		}
		
		SageController animator = Animator;
		animator.SendMessage("Trigger", m_animation);
		animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);
		
		AnimatorEvents events = AnimatorEvents.Get(animator);
		events.OnAnimationEvent += OnAnimationEvent;

		// Both counters are incremented so overlapping holders stack; Complete must decrement each
		// exactly once to restore them.
		Destroyable.Invulnerable++;
        PortalManager.Instance.Summoning++;
		
		return true;
	}

	public override void Complete()
	{
		SageController animator = Animator;
		animator.SetStateExitedDelegate("Default", m_animation, null);

		AnimatorEvents events = AnimatorEvents.Get(animator);
		events.OnAnimationEvent -= OnAnimationEvent;

		Destroyable.Invulnerable--;
        PortalManager.Instance.Summoning--;

		base.Complete();
	}
	
	private void OnAnimationExit()
	{
		Complete();
	}
	
	private void OnAnimationEvent(AnimatorEvents animatorEvents, AnimationEvent animationEvent)
	{
		// Ignores events raised by any state other than the summon animation.
		if(!animatorEvents.IsEventFromState(m_animation, animationEvent))
		{
			return;
		}
		
		switch(animationEvent.stringParameter)
		{
		case "hit":
			OnHit();
			break;
		}
	}

	private void OnHit()
	{
		PostCustomStimulus();
	}
	
	public bool Check()
	{
		if(!CombatEncounter.Instance.HasDurationElapsed)
		{
			return false;
		}
		
		// Summoning is shared through PortalManager, so any actor in the middle of a summon blocks
		// every other summon.
		if(PortalManager.Instance.Summoning != 0)
		{
			return false;
		}
		
		if(PortalManager.Instance.GetPortalTransformsInRange(transform.position, m_range).Count == 0)
		{
			return false;
		}
		
		return true;
	}
	
	//-----------------------------------------------------------------------------------
	// Private:
	//-----------------------------------------------------------------------------------
	private AIController Controller
	{
		get
		{
			return Actor.GetComponent<AIController>();
		}
	}

	private SageController Animator
	{
		get
		{
			return Controller.Animator;
		}
	}

	private Targetable Targetable
	{
		get
		{
			return Actor.GetComponent<Targetable>();
		}
	}

	private Destroyable Destroyable
	{
		get
		{
			return Actor.GetComponent<Destroyable>();
		}
	}
}
