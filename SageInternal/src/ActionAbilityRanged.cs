/*
 * Drives a ranged attack without moving the actor. Begin turns the actor toward a target found
 * along the move input or its forward, then starts the ability's animation and event listener.
 * Process keeps facing the locked target every frame. The "hit" event applies the ability to the
 * target, or to a point Range ahead when there is none. Leaving the attack or its "_To_Idle" state
 * calls Complete, which resets flags and unhooks listeners.
 */
using UnityEngine;

public class ActionAbilityRanged : Action, IActionTarget, IActionTransition {
	[SerializeField]
	private AbilitySource m_abilitySource;
	
	private PlayerController Controller {
		get {
			return Actor.GetComponent<PlayerController>();
		}
	}

	private SageController Animator {
		get {
			return Controller.Animator;
		}
	}

	private NavMeshAgent NavMeshAgent {
		get {
			return Actor.GetComponent<NavMeshAgent>();
		}
	}

	private Targetable Targetable {
		get {
			return Actor.GetComponent<Targetable>();
		}
	}

	/// <summary>
	/// Resolved on every access; any other source throws NotSupportedException.
	/// </summary>
	private AbilityRanged Ability {
		get {
			switch (m_abilitySource) {
			case AbilitySource.Action:
				return base.GetComponent<AbilityRanged>();
			case AbilitySource.Weapon:
				return Controller.Inventory.Weapon.GetComponent<AbilityRanged>();
			case AbilitySource.Artifact:
				return Controller.Inventory.Artifact.GetComponent<AbilityRanged>();
			default:
				throw new System.NotSupportedException();
			}
		}
	}

	private Targetable m_target;
	private bool m_canTransition;
	private bool m_waitForTransitionAnimation;
	private bool m_hasReachedPointOfNoReturn;

	public override bool Begin() {
		if (!base.Begin()) {
			return false;
		}
		
		AbilityRanged ability = Ability;
		
		Vector2 input = InputManager.Instance.GetRelativeAxis(InputAxis.Move);
		Vector3 direction = new Vector3(input.x, 0, input.y).normalized;
		
		// If input is zero, set the direction to the forward direction.
		if (direction.magnitude == 0) {
			direction = Actor.transform.forward;
		}

		Targetable targetable = Targetable;
		m_target = TargetUtils.FindTarget(targetable, direction, ability.Range, ability.Angle, false);

		if (m_target != null) {
			// The vertical offset between aim points is kept here and removed at the flattening
			// below, which normalises again.
			direction = (m_target.AimTransform.position - targetable.AimTransform.position).normalized;
		}
		
		Vector3 attackDirection = new Vector3(direction.x, 0, direction.z).normalized;
		Actor.transform.rotation = Quaternion.LookRotation(attackDirection);
		
		SageController animator = Animator;
		if (animator != null) {
			animator.SendMessage("Trigger", ability.Animation);
			animator.SetStateExitedDelegate("Default", ability.Animation, OnAnimationExit);
			// The return value decides whether OnAnimationExit completes the action or waits for
			// the "_To_Idle" state to exit.
			m_waitForTransitionAnimation = animator.SetStateExitedDelegate("Default", ability.Animation + "_To_Idle", OnTransitionAnimationExit);
			
			AnimatorEvents events = AnimatorEvents.Get(animator);
			events.OnAnimationEvent += OnAnimationEvent;
		}

		ability.Begin(m_target);
		Controller.Combat.StopTimedResetAttack();
		return true;
	}

	public override bool Process() {
		if (!base.Process()) {
			return false;
		}

		// Only a locked target is tracked; without one the facing set in Begin stays.
		if (m_target != null) {
			Vector3 targetDirection = (m_target.AimTransform.position - Targetable.AimTransform.position).normalized;
			Vector3 attackDirection = new Vector3(targetDirection.x, 0, targetDirection.z).normalized;
			Actor.transform.rotation = Quaternion.LookRotation(attackDirection);
		}

		return true;
	}

	public override void Complete() {
		AbilityRanged ability = Ability;
		
		// m_target is kept after this; the next Begin assigns it again.
		ability.Complete(m_target);
		Controller.Combat.StartTimedResetAttack();
		m_canTransition = false;
		m_hasReachedPointOfNoReturn = false;
		
		SageController animator = Animator;
		if (animator != null) {
			animator.SetStateExitedDelegate("Default", ability.Animation, null);
			animator.SetStateExitedDelegate("Default", ability.Animation + "_To_Idle", null);

			AnimatorEvents events = AnimatorEvents.Get(animator);
			events.OnAnimationEvent -= OnAnimationEvent;
		}
		
		// Base Complete runs last, after the ability and animator are released.
		base.Complete();
	}

	public bool CanTransition {
		get {
			return m_canTransition;
		}
	}

	public bool HasReachedPointOfNoReturn {
		get {
			return m_hasReachedPointOfNoReturn;
		}
	}

	public Targetable Target {
		get {
			return m_target;
		}
	}

	private void OnAnimationExit() {
		// The transition window closes with the attack state; when no "_To_Idle" delegate was set,
		// the action completes immediately.
		m_canTransition = false;
		if (!m_waitForTransitionAnimation) {
			Complete();
		}
	}

	private void OnTransitionAnimationExit() {
		Complete();
	}
	
	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent) {
		AbilityRanged ability = Ability;
		
		// Events from other animator states are ignored.
		if (!a_animatorEvents.IsEventFromState(ability.Animation, a_animationEvent)) {
			return;
		}

		switch (a_animationEvent.stringParameter) {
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

	private void OnHit() {
		AbilityRanged ability = Ability;
		
		Card.ShowCard(ability);
		
		if (m_target != null) {
			CombatEffect.Apply(ability, new CombatTarget(m_target), Actor.transform);
		} else {
			// Without a target the effect aims at a point Range ahead of the aim transform, for
			// example 10 units ahead for Range 10.
			CombatEffect.Apply(ability, 
				new CombatTarget(Targetable.AimTransform.position + Actor.transform.forward * ability.Range), Actor.transform);
		}
	}

	private void OnTransition() {
		m_canTransition = true;
	}

	private void OnPointOfNoReturn() {
		m_hasReachedPointOfNoReturn = true;
	}
}
