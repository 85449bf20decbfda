/*
 * Runs a self-targeted ability as an action. Begin looks up the ability from the configured
 * source, starts it on the actor's own Targetable, stops the timed attack reset, triggers the
 * ability's animation and hooks exit delegates and animation events. Events from that animation
 * state apply the hit, open the transition window or mark the point of no return;
 * IActionTransition exposes the last two. Complete runs when the main animation exits, or when its
 * "_To_Idle" state exits if that one was registered, and undoes this setup before calling
 * base.Complete.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// Describes a simple ability's execution.
/// </summary>
public class ActionAbilitySelf : Action, IActionTransition
{
	#region Data
	/// <summary>
	/// Chooses where Ability looks for the AbilitySelf component; a value outside the three handled
	/// cases makes Ability throw NotSupportedException.
	/// </summary>
	[SerializeField] AbilitySource m_abilitySource; // invalid without default
	#endregion

	#region Transition
	bool m_canTransition;
	bool m_waitForTransitionAnimation;
	bool m_hasReachedPointOfNoReturn;
	#endregion
	
	#region Properties
	private PlayerController Controller
	{
		get { return Actor.GetComponent<PlayerController>(); }
	}
	private SageController Animator
	{
		get { return Controller.Animator; }
	}
	private Targetable Targetable
	{
		get { return Actor.GetComponent<Targetable>(); }
	}
	/// <summary>
	/// Resolved on every access rather than cached, so Begin, OnHit and Complete each see whatever
	/// weapon or artifact is equipped at that moment.
	/// </summary>
	private AbilitySelf Ability
	{
		get
		{
			switch (m_abilitySource)
			{
			case AbilitySource.Action:
				return GetComponent<AbilitySelf>();
			case AbilitySource.Weapon:
				return Controller.Inventory.Weapon.GetComponent<AbilitySelf>();
			case AbilitySource.Artifact:
				return Controller.Inventory.Artifact.GetComponent<AbilitySelf>();
			}
			throw new System.NotSupportedException ();
		}
	}
	#endregion

	#region Execution
	public override bool Begin()
	{
		if (!base.Begin())
			return false;
		// start attack state
		AbilitySelf ability = Ability;
		ability.Begin(Targetable);
		Controller.Combat.StopTimedResetAttack();

		SageController animator = Animator;
		if (animator != null)
		{
			// start animation
			animator.SendMessage("Trigger", ability.Animation);
			// The bool result of the "_To_Idle" registration below decides whether OnAnimationExit
			// completes the action or leaves that to OnTransitionAnimationExit.
			animator.SetStateExitedDelegate("Default", ability.Animation, OnAnimationExit);
			// register for completion of transition animation
			m_waitForTransitionAnimation = animator.SetStateExitedDelegate("Default", ability.Animation + "_To_Idle", OnTransitionAnimationExit);
			// register for events
			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
			// The handler stays attached until Complete removes it.
			animatorEvents.OnAnimationEvent += OnAnimationEvent;
		}
		return true;
	}

	public override void Complete()
	{
		// cleanup attack state
		AbilitySelf ability = Ability;
		ability.Complete(Targetable);
		Controller.Combat.StartTimedResetAttack();
		// Both flags are cleared so the next Begin starts with no transition window and before the
		// point of no return.
		m_canTransition = false;
		m_hasReachedPointOfNoReturn = false;

		SageController animator = Animator;
		if (animator != null)
		{
			// unregister animation exit delegates
			animator.SetStateExitedDelegate("Default", ability.Animation, null);
			animator.SetStateExitedDelegate("Default", ability.Animation + "_To_Idle", null);
			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
			animatorEvents.OnAnimationEvent -= OnAnimationEvent;
		}
		base.Complete();
	}

	void OnAnimationExit()
	{
		// The transition window closes when the main animation ends, even while a "_To_Idle" state
		// may still be playing.
		m_canTransition = false;
		if (!m_waitForTransitionAnimation) // not expecting a final animation?
			Complete(); // we're done
	}

	void OnTransitionAnimationExit()
	{
		Complete();
	}

	/// <summary>
	/// Events are matched against the current ability's animation state, so other states on the
	/// same AnimatorEvents are dropped; unknown string parameters do nothing.
	/// </summary>
	void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		// ignore events from other animations
		if (!a_animatorEvents.IsEventFromState(Ability.Animation, a_animationEvent))
			return;
		// process generic events
		switch (a_animationEvent.stringParameter)
		{
		case "hit":
			OnHit();
			break;
		case "transition":
			OnTransition();
			break;
		case "ponr":
			OnPointOfNoReturn();
			break;
		}
	}

	void OnHit()
	{
		AbilitySelf ability = Ability;
		Card.ShowCard(ability);
		// The hit uses the actor's own Targetable as the combat target.
		CombatEffect.Apply(ability, new CombatTarget(Targetable), Actor.transform);
	}

	void OnTransition()
	{
		m_canTransition = true;
	}

	void OnPointOfNoReturn()
	{
		m_hasReachedPointOfNoReturn = true;
	}

	#endregion

	#region IActionTransition
	/// <summary>
	/// True from a "transition" event until the main animation exits or Complete runs.
	/// </summary>
	public bool CanTransition { get { return m_canTransition; } }
	public bool HasReachedPointOfNoReturn { get { return m_hasReachedPointOfNoReturn; } }
	#endregion
}
