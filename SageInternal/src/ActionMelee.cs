/*
 * Runs one player melee swing. Begin picks the attack for the current Mode and aims at a target:
 * either one found in the stick direction or the one held by the linked counter action. It then
 * starts the attack animation and subscribes to its events. Each Process call moves the actor
 * further along a curve-shaped lunge and turns it, timed in 30-per-second frames counted from
 * Begin. Animation events mark the hit, the transition window, the point of no return, weapon
 * trails and time dilation, and leaving the out animation calls Complete. Complete undoes the
 * subscriptions, the prone lock, the trail and the time scale.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionMelee : Action, IActionResult, IActionTarget, IActionTransition, ICombatEffectContainer {

	/// <summary>
	/// Selects how GetAttack and GetTarget choose the attack and target; only Prone locks the
	/// target's prone state.
	/// </summary>
	public enum Mode {
		Attack,
		Stun,
		Counter,
		Prone
	}

	[SerializeField]
	private Mode m_mode;

	/// <summary>
	/// Read only in Counter mode, where it is cast to ActionCounter for both the attack and the
	/// target.
	/// </summary>
	[SerializeField]
	private Action m_modeAction;

	private PlayerCombatAttack m_attack;

	private Targetable m_target;

	private Vector3 m_direction;

	private Vector3 m_moveFrom;
	private Quaternion m_turnFrom;
	private float m_distanceToTravel;
	/// <summary>
	/// Distance already covered by the lunge, so MoveToProgress moves only the difference; Complete
	/// zeroes it for the next swing.
	/// </summary>
	private float m_lastDistance;
	/// <summary>
	/// Absolute Time.time values at which movement and turning begin.
	/// </summary>
	private float m_moving;
	private float m_turning;
	/// <summary>
	/// Angle between the facing and the attack direction at Begin; above 60 degrees TurnToProgress
	/// uses a timed slerp instead of a fixed-rate turn.
	/// </summary>
	private float m_turningAngle;
	private bool m_canTransition;
	private bool m_result;
	private bool m_trail;
	/// <summary>
	/// Once set, Process stops re-aiming at the target and stops recomputing the lunge distance.
	/// </summary>
	private bool m_hasReachedPointOfNoReturn;

	CombatCategory ICombatEffectContainer.Category { get { return m_attack.Category; } }

	public Targetable Targetable {
		get { return Actor.GetComponent<Targetable>(); }
	}

	public Vector3 Direction {
		get { return m_direction; }
	}

	private PlayerController Controller {
		get { return Actor.GetComponent<PlayerController>(); }
	}

	private SageController Animator {
		get { return Controller.Animator; }
	}

	private UnityEngine.NavMeshAgent NavMeshAgent {
		get { return Actor.GetComponent<UnityEngine.NavMeshAgent>(); }
	}

	public override bool Begin() {
		if (!base.Begin()) {
			return false;
		}

		m_attack = GetAttack();
		m_attack.Use();

		Controller.Combat.StopTimedResetAttack();

		Vector2 input = InputManager.Instance.GetRelativeAxis(InputAxis.Move);
		// A zero stick input normalizes to a zero vector, which the check below replaces with the
		// actor's facing.
		m_direction = new Vector3(input.x, 0, input.y).normalized;

		if (m_direction.magnitude == 0) {
			m_direction = Actor.transform.forward;
		}

		// Without a target, the lunge goes the full attack distance along the chosen direction.
		Vector3 moveTo = Actor.transform.position + m_direction * m_attack.Distance;
		Targetable targetable = Targetable;

		m_target = GetTarget();
		if (m_target != null) {
			m_direction = m_target.AimTransform.position - targetable.AimTransform.position;
			m_direction.y = 0f;

			float distance = m_direction.magnitude;
			if (distance > 0f) {
				// Normalized by hand so that aim points at the same spot leave a zero direction
				// rather than dividing by zero.
				m_direction /= distance;
			}

			// Example: IdealSeparation 1.5 plus a radius of 0.5 gives 2; a target 5 away puts
			// moveTo 2 short of it, while a target 1.8 away makes the actor stay where it is.
			float idealSeparation = m_attack.IdealSeparation + (m_target.UseRadiusInCombat ? m_target.Radius : 0f);

			if (idealSeparation < distance) {
				moveTo = m_target.transform.position - m_direction * idealSeparation;
			} else {
				moveTo = Actor.transform.position;
			}

			if (m_mode == Mode.Prone) {
				Controller controller = m_target.GetComponent<Controller>();
				Disabled prone = controller.Prone.Value;
				// Copies the target's prone timing with Locked set; OnClearTarget later rewrites
				// it without the lock.
				controller.Prone = new Disabled() { Time = prone.Time, Duration = prone.Duration, Locked = true };

				Actor target = m_target.GetComponent<Actor>();
				target.PostStimulus(new StimulusProneRoll(Targetable));
			}
		}

		m_distanceToTravel = Vector3.Distance(Actor.transform.position, moveTo);
		// Setting the destination to the current position and stopping the agent leaves
		// NavMeshAgent.Move as the only thing that moves the actor.
		NavMeshAgent.SetDestination(Actor.transform.position);
		NavMeshAgent.Stop();

		SageController animator = Animator;

		animator.SetFloat("AttackSpeed", Controller.CalculateAttackSpeed());

		animator.SendMessage("Trigger", m_attack.Animation);
		// Leaving the main animation closes the transition window, and leaving the out animation
		// ends the action.
		animator.SetStateExitedDelegate("Default", m_attack.Animation, OnAnimationExit);
		animator.SetStateExitedDelegate("Default", m_attack.OutAnimation, OnOutAnimationExit);

		AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
		animatorEvents.OnAnimationEvent += OnAnimationEvent;

		m_result = false;
		// Frames are counted at 30 per second: a MoveStartFrame of 6 starts the lunge 0.2 s after
		// Begin.
		m_moving = Time.time + (m_attack.MoveStartFrame / 30f);
		m_turning = Time.time + m_attack.TurnStartFrame / 30f;

		m_moveFrom = Actor.transform.position;
		Vector3 direction = new Vector3(m_direction.x, 0, m_direction.z).normalized;
		m_turningAngle = Vector3.Angle(Actor.transform.forward, direction);
		m_turnFrom = Actor.transform.rotation;

		return true;
	}

	public override bool Process() {
		if (!base.Process()) {
			return false;
		}

		// Until the point of no return, re-aims each frame and measures from the lunge start,
		// capped at Range minus IdealSeparation. Example: target 6 from m_moveFrom, separation
		// 1.5, Range 3 gives min(4.5, 1.5) = 1.5.
		if (m_target != null && !m_hasReachedPointOfNoReturn) {
			m_direction = m_target.AimTransform.position - Targetable.AimTransform.position;
			m_direction.y = 0f;
			m_direction.Normalize();

			float distance = Vector3.Distance(m_moveFrom, m_target.transform.position);
			float idealSeparation = m_attack.IdealSeparation + (m_target.UseRadiusInCombat ? m_target.Radius : 0f);
			if (idealSeparation < distance) {
				m_distanceToTravel = Mathf.Min(distance - idealSeparation, m_attack.Range - m_attack.IdealSeparation);
			} else {
				m_distanceToTravel = 0f;
			}
		}

		float moveDuration = (float) m_attack.MoveFrames / 30f;
		// Progress stays 0 before m_moving and clamps at 1 after the move frames; for example, 15
		// MoveFrames last 0.5 s.
		float moveProgress = Mathf.Clamp01((Time.time - m_moving) / moveDuration);
		MoveToProgress(moveProgress);

		float turningDuration = (float) m_attack.TurnFrames / 30f;
		float turningProgress = Mathf.Clamp01((Time.time - m_turning) / turningDuration);
		TurnToProgress(turningProgress);

		// Refreshed every frame so changes to attack speed apply mid-swing.
		Animator.SetFloat("AttackSpeed", Controller.CalculateAttackSpeed());

		return true;
	}

	public override void Complete() {
		// Releases the prone lock; m_target itself is kept.
		if (m_target != null) {
			OnClearTarget();
		}

		// Resets the per-swing flags; m_result is reset in Begin instead.
		m_lastDistance = 0;
		m_canTransition = false;
		m_hasReachedPointOfNoReturn = false;

		// Pairs with StopTimedResetAttack in Begin.
		Controller.Combat.StartTimedResetAttack();

		SageController animator = Animator;
		// Cleared so a later exit from these states does not call back into a finished action.
		animator.SetStateExitedDelegate("Default", m_attack.Animation, null);
		animator.SetStateExitedDelegate("Default", m_attack.OutAnimation, null);

		AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
		animatorEvents.OnAnimationEvent -= OnAnimationEvent;

		if (m_trail) {
			OnTrailStop();
		}

		// Restores normal speed, because StopAllCoroutines below can end TimeDilation before its
		// own reset runs.
		Game.Instance.TimeScale = 1f;
		StopAllCoroutines();

		base.Complete();
	}

	public Mode GetMode() {
		return m_mode;
	}

	/// <summary>
	/// Releases any prone lock and drops the target, so OnHit strikes the actor's own position
	/// instead.
	/// </summary>
	public void ClearTarget() {
		OnClearTarget();
		m_target = null;
	}

	/// <summary>
	/// Unknown modes throw NotSupportedException.
	/// </summary>
	private PlayerCombatAttack GetAttack() {
		switch (m_mode) {
			case Mode.Attack: return Controller.Combat.GetNextAttack();
			case Mode.Stun: return Controller.Combat.StunAttack;
			case Mode.Counter: return (m_modeAction as ActionCounter).Counter.Attack;
			case Mode.Prone: return Controller.Combat.ProneAttack;
			default: throw new System.NotSupportedException();
		}
	}

	private Targetable GetTarget() {
		switch (m_mode) {
			// Attack and Stun search with identical arguments; Prone differs only in the final
			// flag.
			case Mode.Attack: return TargetUtils.FindTarget(Targetable, m_direction, m_attack.Range, m_attack.Angle, false);
			case Mode.Stun: return TargetUtils.FindTarget(Targetable, m_direction, m_attack.Range, m_attack.Angle, false);
			case Mode.Counter: return (m_modeAction as ActionCounter).Target;
			case Mode.Prone: return TargetUtils.FindTarget(Targetable, m_direction, m_attack.Range, m_attack.Angle, true);
			default: throw new System.NotSupportedException();
		}
	}

	/// <summary>
	/// Example: curve value 0.5 with m_distanceToTravel 2 gives 1; if 0.6 was already covered, the
	/// actor moves 0.4. Neutral targets swept by each step are hit.
	/// </summary>
	private void MoveToProgress(float a_progress) {
		float normalizedProgress = Mathf.Clamp01(m_attack.LerpCurve.Evaluate(a_progress));
		float distance = normalizedProgress * m_distanceToTravel;
		float move = distance - m_lastDistance;

		if (move != 0) {
			if (m_target != null) {
				HitNeutralTarget(m_direction, move, true);
			}

			Vector3 moveVector = m_direction * move;
			NavMeshAgent.Move(moveVector);
		}

		m_lastDistance = distance;
	}

	private void TurnToProgress(float a_progress) {
		Transform actorTransform = Actor.transform;
		Vector3 lookRotation = new Vector3(m_direction.x, 0, m_direction.z).normalized;
		Quaternion targetRotation = Quaternion.LookRotation(lookRotation);
		// Large turns run as a slerp from the start rotation over TurnFrames; smaller ones turn at
		// up to 360 degrees per second, whatever the progress.
		if (m_turningAngle > 60) {
			actorTransform.rotation = Quaternion.Slerp(m_turnFrom, targetRotation, a_progress);
		} else {
			actorTransform.rotation = Quaternion.RotateTowards(actorTransform.rotation, targetRotation, 360f * Time.deltaTime);
		}
	}

	private void OnClearTarget() {
		// Only rewrites prone state if the target is still prone, keeping its time and duration
		// but dropping Locked.
		if (m_mode == Mode.Prone) {
			Controller controller = m_target.GetComponent<Controller>();
			if (controller.IsProne(0f)) {
				Disabled prone = controller.Prone.Value;
				controller.Prone = new Disabled() { Time = prone.Time, Duration = prone.Duration };
			}
		}
	}

	/************************
	 * Animation Endpoints *
	 ***********************/

	private void OnAnimationExit() {
		m_canTransition = false;
	}

	private void OnOutAnimationExit() {
		Complete();
	}

	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent) {
		// Events from other states are ignored, and unrecognized strings fall through the switch.
		if (!a_animatorEvents.IsEventFromState(m_attack.Animation, a_animationEvent) && !a_animatorEvents.IsEventFromState(m_attack.OutAnimation, a_animationEvent)) {
			return;
		}

		switch (a_animationEvent.stringParameter) {
			case "hit":					OnHit();				break;
			case "transition":			OnTransition();			break;
			case "ponr":				OnPointOfNoReturn();	break;
			case "trail_start":			OnTrailStart();			break;
			case "trail_stop":			OnTrailStop();			break;
			case "time_dilation_start": OnTimeDilation();		break;
		}
	}

	/// <summary>
	/// With a target, applies the attack and marks success; otherwise the attack lands at the
	/// actor's position and the result is false. Either way the closest neutral target within
	/// IdealSeparation ahead is struck.
	/// </summary>
	private void OnHit() {
		if (m_target != null) {
			CombatEffect.Apply(m_attack, new CombatTarget(m_target), Actor.transform);
			m_attack.OnHit();

			m_result = true;
		} else {
			CombatEffect.Apply(m_attack, new CombatTarget(Actor.transform.position), Actor.transform);
			m_result = false;
		}

		HitNeutralTarget(Actor.transform.forward, m_attack.IdealSeparation, false);
	}

	private void OnTransition() {
		m_canTransition = true;
	}

	private void OnPointOfNoReturn() {
		m_hasReachedPointOfNoReturn = true;

		// Clear the target if it is no longer valid.
		if (m_target != null) {
			Targetable source = Targetable;
			float distance = source.Distance(m_target);
			float angle = source.Angle(m_target, m_direction);

			if (distance > m_attack.HitRange || angle > m_attack.HitAngle) {
				OnClearTarget();
				m_target = null;
			}
		}
	}

	private void OnTrailStart() {
		// The flag is set even when no effect name is configured, so Complete still calls
		// OnTrailStop.
		m_trail = true;

		if (!string.IsNullOrEmpty(m_attack.TrailStart)) {
			if (m_attack.UseShieldForTrail) {
				Shield shield = Controller.Inventory.Shield;
				shield.EffectSet.Trigger(m_attack.TrailStart, shield.Model);
			} else {
				Weapon weapon = Controller.Inventory.Weapon;
				weapon.EffectSet.Trigger(m_attack.TrailStart, weapon.Model);
			}
		}
	}

	private void OnTrailStop() {
		m_trail = false;

		if (!string.IsNullOrEmpty(m_attack.TrailStop)) {
			if (m_attack.UseShieldForTrail) {
				Shield shield = Controller.Inventory.Shield;
				shield.EffectSet.Trigger(m_attack.TrailStop, shield.Model);
			} else {
				Weapon weapon = Controller.Inventory.Weapon;
				weapon.EffectSet.Trigger(m_attack.TrailStop, weapon.Model);
			}
		}
	}

	private void OnTimeDilation() {
		if (m_target != null) {
			StartCoroutine(TimeDilation());
		}
	}

	/// <summary>
	/// Sweeps a shape the size of the nav agent along the direction for Neutral targets, applying
	/// this container's neutral-filtered effects to all of them or only the closest.
	/// </summary>
	private void HitNeutralTarget(Vector3 a_direction, float a_distance, bool a_hitMultiple) {
		Targetable source = Targetable;
		UnityEngine.NavMeshAgent navMeshAgent = NavMeshAgent;

		List<Targetable> targets = source.EnumerateWithinCast(a_direction, a_distance, navMeshAgent.radius, navMeshAgent.height, TeamType.Neutral);
		if (a_hitMultiple) {
			foreach (Targetable target in targets) {
				CombatEffect.Apply(this, new CombatTarget(target), Actor.transform);
			}
		} else {
			Targetable closestTarget = null;
			float closestDistance = float.MaxValue;
			foreach (Targetable target in targets) {
				float distance = source.Distance(target);
				if (distance < closestDistance) {
					closestTarget = target;
					closestDistance = distance;
				}
			}

			if (closestTarget != null) {
				CombatEffect.Apply(this, new CombatTarget(closestTarget), Actor.transform);
			}
		}
	}

	private System.Collections.IEnumerator TimeDilation() {
		TimeDilation timeDilation = CombatManager.Instance.MeleeTimeDilation;

		// Uses real time, so the dilation it applies does not slow its own progress; t runs from 0
		// toward 1 over Duration.
		float time = Game.RealTime;

		while (Game.RealTime - time < timeDilation.Duration) {
			float t = (Game.RealTime - time) / timeDilation.Duration;
			Game.Instance.TimeScale = timeDilation.TimeScale.Evaluate(t);
			yield return null;
		}

		Game.Instance.TimeScale = 1f;
	}

	/*********************
	 * IActionTransition *
	 *********************/

	public bool CanTransition {
		get {
			return m_canTransition;
		}
	}

	public bool HasReachedPointOfNoReturn {
		get {
			// Prone attacks always report the point of no return.
			return m_hasReachedPointOfNoReturn || m_mode == Mode.Prone;
		}
	}

	// IActionResult implementation
	public bool Result {
		get {
			return m_result;
		}
	}

	/******************
	 * IActionTarget *
	 *****************/

	public Targetable Target {
		get {
			return m_target;
		}
	}

	/**************************
	 * ICombatEffectContainer *
	 **************************/

	public Targetable Source {
		get {
			return m_attack.Source;
		}
	}

	public Model Model {
		get {
			return m_attack.Model;
		}
	}

	public EffectSet EffectSet {
		get {
			return m_attack.EffectSet;
		}
	}

	public IEnumerable<CombatEffect> CombatEffects {
		get {
			// These filtered effects apply whenever this action, rather than m_attack, is the
			// container, as in HitNeutralTarget.
			return CombatUtils.FilterForNeutralTarget(m_attack.CombatEffects);
		}
	}

	public CombatSourceInfo CombatSourceInfo {
		get {
			return m_attack.CombatSourceInfo;
		}
	}

	public CombatStage Stage {
		get {
			return m_attack.Stage;
		}
	}

	public bool IsBlockable {
		get {
			return m_attack.IsBlockable;
		}
	}

	public bool IsInterceptable {
		get {
			return m_attack.IsInterceptable;
		}
	}
}
