/*
 * Drives a melee attack. Begin picks a facing from move input or the actor's forward and looks for
 * a target within the ability's range and angle. It then works out a lunge that stops at the ideal
 * separation from that target. Each frame, Process moves the NavMeshAgent along the ability's
 * curve and hits neutral targets in the path. Animation events from the ability's state handle the
 * hit, the transition window, the point of no return and weapon trails. Leaving the attack state,
 * or its "_To_Idle" state, calls Complete, which resets state and unhooks listeners.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionAbilityMelee : Action, IActionResult, IActionTarget, IActionTransition, ICombatEffectContainer {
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
	/// Resolved on every access from the source chosen in the inspector; any other source throws
	/// NotSupportedException.
	/// </summary>
	private AbilityMelee Ability {
		get {
			switch (m_abilitySource) {
			case AbilitySource.Action:
				return base.GetComponent<AbilityMelee>();
			case AbilitySource.Weapon:
				return Controller.Inventory.Weapon.GetComponent<AbilityMelee>();
			case AbilitySource.Artifact:
				return Controller.Inventory.Artifact.GetComponent<AbilityMelee>();
			default:
				throw new System.NotSupportedException();
			}
		}
	}

	private Targetable m_target;
	private Vector3 m_direction;
	private float m_distanceToTravel;
	private float m_startTime;
	private float m_lastDistance;
	private bool m_canTransition;
	private bool m_waitForTransitionAnimation;
	/// <summary>
	/// Reset to false in Begin; set true only when the "hit" event lands on the locked target.
	/// </summary>
	private bool m_result;
	private bool m_trail;
	private bool m_hasReachedPointOfNoReturn;

	CombatCategory ICombatEffectContainer.Category {
		get {
			return Ability.Category;
		}
	}

	public override bool Begin() {
		if (!base.Begin()) {
			return false;
		}
		
		AbilityMelee ability = Ability;
		
		Vector2 input = InputManager.Instance.GetRelativeAxis(InputAxis.Move);
		// Normalising a zero vector gives zero, so the check below catches the case with no stick
		// input.
		m_direction = new Vector3(input.x, 0, input.y).normalized;

		// If input is zero, set the direction to the forward direction.
		if (m_direction.magnitude == 0) {
			m_direction = Actor.transform.forward;
		}

		// Without a target the lunge covers the ability's full Distance along the chosen
		// direction.
		Vector3 destination = Actor.transform.position + m_direction * ability.Distance;

		Targetable targetable = Targetable;
		m_target = TargetUtils.FindTarget(targetable, m_direction, ability.Range, ability.Angle, false);

		if (m_target != null) {
			// Flattened and normalised by hand so that magnitude keeps the horizontal distance
			// between the two aim points.
			m_direction = m_target.AimTransform.position - targetable.AimTransform.position;
			m_direction.y = 0f;
			float magnitude = m_direction.magnitude;
			if (magnitude > 0f) {
				m_direction /= magnitude;
			}

			// Example: IdealSeparation 1.5 and radius 0.5 give 2. A target 5 away puts the
			// destination 2 short of it, a lunge of about 3. A target 1.8 away leaves the actor in
			// place.
			float desiredEdgeDistance = ability.IdealSeparation + (m_target.UseRadiusInCombat ? m_target.Radius : 0);
			if (desiredEdgeDistance < magnitude) {
				destination = m_target.transform.position - m_direction * desiredEdgeDistance;
			} else {
				destination = Actor.transform.position;
			}
		}
		
		// Process scales the lunge curve by this length.
		m_distanceToTravel = Vector3.Distance(Actor.transform.position, destination);

		// let the NavMeshAgent think the destination is the object's position
		// so that there is no conflict between our script and its script
		NavMeshAgent.SetDestination(Actor.transform.position);
		NavMeshAgent.Stop();
		
		Vector3 attackDirection = new Vector3(m_direction.x, 0, m_direction.z).normalized;
		Actor.transform.rotation = Quaternion.LookRotation(attackDirection);
		
		SageController animator = Animator;
		if (animator != null) {
			animator.SendMessage("Trigger", ability.Animation);
			animator.SetStateExitedDelegate("Default", ability.Animation, OnAnimationExit);
			// The return value of this call decides whether OnAnimationExit completes the action
			// or leaves it to OnTransitionAnimationExit.
			m_waitForTransitionAnimation = animator.SetStateExitedDelegate("Default", ability.Animation + "_To_Idle", OnTransitionAnimationExit);

			animator.SetFloat("AttackSpeed", Controller.CalculateAttackSpeed());
			
			AnimatorEvents events = AnimatorEvents.Get(animator);
			events.OnAnimationEvent += OnAnimationEvent;
		}

		ability.Begin(m_target);
		Controller.Combat.StopTimedResetAttack();

		m_startTime = Time.time;
		m_result = false;
		return true;
	}

	public override bool Process() {
		if (!base.Process()) {
			return false;
		}
		
		NavMeshAgent agent = NavMeshAgent;
		Transform transform = agent.transform;
		
		AbilityMelee ability = Ability;
		
		// Frame counts are converted at 30 per second. Example: LerpStartFrame 6 and LerpFrames 15
		// start the lunge 0.2 s after Begin and run it for 0.5 s, so 0.45 s after Begin gives t =
		// 0.5.
		float startTime = m_startTime + ability.LerpStartFrame / 30f;
		float frames = ability.LerpFrames / 30f;
		
		float t = Mathf.Clamp01(((Time.time - startTime) / frames));
		float distanceCurveT = Mathf.Clamp01(ability.LerpCurve.Evaluate(t));
		float distance = distanceCurveT * m_distanceToTravel;
		// Only the change since the last frame is moved, so the total travelled equals curve value
		// times m_distanceToTravel; Complete resets m_lastDistance to 0.
		float deltaDistance = distance - m_lastDistance;

		if (deltaDistance != 0) {
			if (m_target != null) {
				// Neutral targets in the swept path are hit only while a target is locked.
				HitNeutralTarget(m_direction, deltaDistance, true);
			}

			Vector3 velocity = m_direction * deltaDistance;
			agent.Move(velocity);

			Vector3 attackDirection = new Vector3(m_direction.x, 0, m_direction.z).normalized;
			transform.rotation = Quaternion.LookRotation(attackDirection);
		}

		m_lastDistance = distance;
		
		SageController animator = Animator;
		if (animator != null) {
			animator.SetFloat("AttackSpeed", Controller.CalculateAttackSpeed());
		}

		return true;
	}

	public override void Complete() {
		AbilityMelee ability = Ability;
		
		ability.Complete(m_target);
		// Restarts the combat timer that Begin stopped.
		Controller.Combat.StartTimedResetAttack();
		m_target = null;
		m_lastDistance = 0f;
		m_canTransition = false;
		m_hasReachedPointOfNoReturn = false;
		
		SageController animator = Animator;
		if (animator != null) {
			animator.SetStateExitedDelegate("Default", ability.Animation, null);
			animator.SetStateExitedDelegate("Default", ability.Animation + "_To_Idle", null);
			animator.SetGlobalSpeed(1);

			AnimatorEvents events = AnimatorEvents.Get(animator);
			events.OnAnimationEvent -= OnAnimationEvent;
		}

		// A trail still active when the action ends is stopped here, so its effect does not
		// persist.
		if (m_trail) {
			OnTrailStop();
		}

		StopAllCoroutines();
		
		// Base Complete runs last, so the action leaves the Actor and OnCompleted fires only after
		// this cleanup.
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

	public bool Result {
		get {
			return m_result;
		}
	}

	public Targetable Target {
		get {
			return m_target;
		}
	}

	public Targetable Source {
		get {
			return Ability.Source;
		}
	}

	public Model Model {
		get {
			return Ability.Model;
		}
	}

	public EffectSet EffectSet { 
		get {
			return Ability.EffectSet;
		}
	}

	/// <summary>
	/// HitNeutralTarget passes this action, not the ability, to CombatEffect.Apply, so neutral hits
	/// use this filtered list.
	/// </summary>
	public IEnumerable<CombatEffect> CombatEffects {
		get {
			return CombatUtils.FilterForNeutralTarget(Ability.CombatEffects);
		}
	}

	public CombatSourceInfo CombatSourceInfo {
		get {
			return Ability.CombatSourceInfo;
		}
	}

	public CombatStage Stage {
		get {
			return Ability.Stage;
		}
	}

	public bool IsBlockable {
		get {
			return Ability.IsBlockable;
		}
	}

	public bool IsInterceptable {
		get {
			return Ability.IsInterceptable;
		}
	}

	/// <summary>
	/// The transition window closes with the attack state; when no "_To_Idle" delegate was set, the
	/// action completes here.
	/// </summary>
	private void OnAnimationExit() {
		m_canTransition = false;
		if (!m_waitForTransitionAnimation) {
			Complete();
		}
	}

	private void OnTransitionAnimationExit() {
		Complete();
	}

	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent) {
		AbilityMelee ability = Ability;
		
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
		case "trail_start":
			OnTrailStart();
			break;
		case "trail_stop":
			OnTrailStop();
			break;
		}
	}

	private void OnHit() {
		AbilityMelee ability = Ability;
		
		Card.ShowCard(ability);
		
		if (m_target != null) {
			CombatEffect.Apply(ability, new CombatTarget(m_target), Actor.transform);
			m_result = true;
		} else {
			// Without a target the effect is aimed at the actor's own position and the result
			// stays false.
			CombatEffect.Apply(ability, new CombatTarget(Actor.transform.position), Actor.transform);
			m_result = false;
		}
		
		// Each hit also strikes the single nearest neutral within IdealSeparation in front of the
		// actor.
		HitNeutralTarget(Actor.transform.forward, ability.IdealSeparation, false);
	}
	
	private void OnTransition() {
		m_canTransition = true;
	}
	
	private void OnPointOfNoReturn() {
		m_hasReachedPointOfNoReturn = true;
	}

	private void OnTrailStart() {
		m_trail = true;
		
		AbilityMelee ability = Ability;
		if (!string.IsNullOrEmpty(ability.TrailStart)) {
			Weapon weapon = Controller.Inventory.Weapon;
			weapon.EffectSet.Trigger(ability.TrailStart, weapon.Model);
		}
	}
	
	private void OnTrailStop() {
		m_trail = false;
		
		AbilityMelee ability = Ability;
		if (!string.IsNullOrEmpty(ability.TrailStop)) {
			Weapon weapon = Controller.Inventory.Weapon;
			weapon.EffectSet.Trigger(ability.TrailStop, weapon.Model);
		}
	}

	/// <summary>
	/// The cast is sized by the agent's radius and height. If a_hitMultiple is true, every neutral
	/// found is hit; if false, only the nearest one is.
	/// </summary>
	private void HitNeutralTarget(Vector3 a_direction, float a_distance, bool a_hitMultiple) {
		Targetable targetable = Targetable;

		NavMeshAgent agent = NavMeshAgent;
		List<Targetable> targets = targetable.EnumerateWithinCast(a_direction, a_distance,
			agent.radius, agent.height, TeamType.Neutral);

		if (a_hitMultiple) {
			foreach (Targetable target in targets) {
				CombatEffect.Apply(this, new CombatTarget(target), Actor.transform);
			}

			return;
		}
		
		Targetable neutralTarget = null;
		// Ties keep the first target found.
		float minDistance = float.MaxValue;
		foreach (Targetable target in targets) {
			float distance = targetable.Distance(target);
			if (distance < minDistance) {
				neutralTarget = target;
				minDistance = distance;
			}
		}
		
		if (neutralTarget != null) {
			CombatEffect.Apply(this, new CombatTarget(neutralTarget), Actor.transform);
		}
	}
}
