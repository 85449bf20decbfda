/*
 * Runs one AI melee attack. Begin turns the actor to face its target, taken from the controller or
 * from a chained earlier melee, and triggers the animation. It also updates the configured combat
 * counter and timer. Each Process call turns the actor toward the target at a capped rate and
 * advances a curve-shaped lunge. Animation events drive the hit, the parry window, the
 * anticipation slow-down and trails. With a loop-end animation set, leaving the main animation
 * holds a loop for m_animationLoopDuration before triggering the end. Counter lets the opponent
 * stop the turn and the hit and optionally pause the animator. Complete reports the outcome to
 * AIManager and resets the per-attack state.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionMeleeAI : Action, IActionAICombat, IActionParry, IActionResult, IActionTarget, ICombatEffectContainer {

	[SerializeField]
	private CombatSource m_combatSource;

	/// <summary>
	/// When set, Begin reuses that action's target instead of the controller's.
	/// </summary>
	[SerializeField]
	private ActionMeleeAI m_previousMelee;

	[SerializeField]
	private Transform m_effects;

	/// <summary>
	/// Scaled by the controller's AIScale in CanHit; 0 turns off the distance check, as 0 does for
	/// m_maximumAngle.
	/// </summary>
	[SerializeField]
	private float m_maximumSeparation = 2.5f;

	[SerializeField]
	private float m_maximumAngle = 45.0f;

	/// <summary>
	/// Upper limit on the lunge length.
	/// </summary>
	[SerializeField]
	private float m_distance;

	/// <summary>
	/// Degrees per second; 0 turns off turning.
	/// </summary>
	[SerializeField]
	private float m_rotationRate = 90.0f;

	[SerializeField]
	private int m_moveStartFrame;

	[SerializeField]
	private int m_moveFrames;

	[SerializeField]
	private AnimationCurve m_moveCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	[SerializeField]
	private float m_animationLoopDuration;

	/// <summary>
	/// Global animator speed used while the anticipation plays.
	/// </summary>
	[SerializeField]
	private float m_anticSpeed = 0.15f;

	[SerializeField]
	private string m_animation = "Melee";

	/// <summary>
	/// Empty means leaving the main animation completes the action directly.
	/// </summary>
	[SerializeField]
	private string m_animationLoopEnd = string.Empty;

	[SerializeField]
	private string m_counterId;

	[SerializeField]
	private bool m_resetCounter;

	[SerializeField]
	private string m_trailStart;

	[SerializeField]
	private string m_trailStop;

	[SerializeField]
	private string m_timerId;
	/// <summary>
	/// Chooses whether the timer starts at the current time or at float.MinValue.
	/// </summary>
	[SerializeField]
	private bool m_resetInitialTimer;

	[SerializeField]
	private bool m_isBlockable = true;

	[SerializeField]
	private bool m_isInterceptable = true;

	private Targetable m_target;

	private float m_distanceToTravel;
	private float m_lastDistance;
	private float m_moving;
	/// <summary>
	/// Non-null only while the parry window is open.
	/// </summary>
	private float? m_parryTime;
	private bool m_isLooping;
	/// <summary>
	/// Guards against applying more than one hit per attack.
	/// </summary>
	private bool m_hasHit;
	private bool m_isPlayingAntic;
	private bool m_result;
	private bool m_trail;
	private bool m_countered;
	/// <summary>
	/// Blockability captured when the parry window opens, reused when it closes and by CanCounter.
	/// </summary>
	private bool m_wasBlockable;
	private bool m_isPaused;

	CombatCategory ICombatEffectContainer.Category { get { return CombatCategory.LightMelee; } }

	CombatStage ICombatEffectContainer.Stage { get { return CombatStage.Start; } }

	private AIController Controller {
		get { return Actor.GetComponent<AIController>(); }
	}

	private SageController Animator {
		get { return Controller.Animator; }
	}

	private UnityEngine.NavMeshAgent NavMeshAgent {
		get { return Actor.GetComponent<UnityEngine.NavMeshAgent>(); }
	}

	private Targetable Targetable {
		get { return Actor.GetComponent<Targetable>(); }
	}

	private bool CanHit {
		get {
			Targetable source = Targetable;
			float distance = source.Distance(m_target);
			float angle = source.Angle(m_target);

			// Example: separation 2.5 with AIScale 1.2 allows hits under 3; a target at 2.9 within
			// the angle is hit. A countered attack never hits.
			if (!m_countered && (m_maximumSeparation == 0f || distance < m_maximumSeparation * Controller.AIScale) && (m_maximumAngle == 0f || angle < m_maximumAngle)) {
				return true;
			} else {
				return false;
			}
		}
	}

	protected override void Start() {
		base.Start();

		if (!string.IsNullOrEmpty(m_timerId)) {
			CombatManager.Instance.AddTimer(m_timerId, m_resetInitialTimer ? Time.time : float.MinValue);
		}
	}

	public override bool Begin() {
		if (!base.Begin()) {
			return false;
		}

		// Assumes a target exists, since its transform is read below.
		m_target = Controller.Target;
		if (m_previousMelee != null) {
			m_target = m_previousMelee.m_target;
		}

		Vector3 direction = m_target.transform.position - Actor.transform.position;
		direction.y = 0f;
		float distance = direction.magnitude;
		direction.Normalize();

		Actor.transform.rotation = Quaternion.LookRotation(direction);

		// The lunge never passes the target: a target 1.2 away with m_distance 2 gives 1.2.
		m_distanceToTravel = Mathf.Min(distance, m_distance);
		// Frames are counted at 30 per second.
		m_moving = Time.time + ((float) m_moveStartFrame / 30f);

		SageController animator = Animator;
		if (animator != null) {
			animator.SendMessage("Trigger", m_animation);
			animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);

			if (!string.IsNullOrEmpty(m_animationLoopEnd)) {
				animator.SetStateExitedDelegate("Default", m_animationLoopEnd, OnAnimationLoopEndExit);
			}

			animator.SetFloat("AttackSpeed", Controller.CalculateAttackSpeed());

			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
			animatorEvents.OnAnimationEvent += OnAnimationEvent;
		}

		if (!string.IsNullOrEmpty(m_counterId)) {
			if (m_resetCounter) {
				CombatManager.Instance.ResetCounter(m_counterId);
			} else {
				CombatManager.Instance.AddCounter(m_counterId);
			}
		}

		// Every attack restarts the timer.
		if (!string.IsNullOrEmpty(m_timerId)) {
			CombatManager.Instance.ResetTimer(m_timerId);
		}

		m_result = false;
		return true;
	}

	public override bool Process() {
		if (!base.Process()) {
			return false;
		}

		// Turn toward target.
		if (!m_countered && !m_isLooping) {
			// Turning stops once countered or looping.
			Transform actorTransform = Actor.transform;

			Vector3 direction = m_target.transform.position - actorTransform.position;
			direction.y = 0f;
			direction.Normalize();
			if (direction.sqrMagnitude > 0f) {
				// Use RotateTowards to ensure we won't exceed m_rotationRate.
				Quaternion targetRotation = Quaternion.LookRotation(direction);
				// A zero direction, such as standing on the target, skips the turn.
				Quaternion fromRotation = actorTransform.rotation;
				float maxAngleRate = m_rotationRate * Time.deltaTime;
				if (maxAngleRate != 0) {
					actorTransform.rotation = Quaternion.RotateTowards(fromRotation, targetRotation, maxAngleRate);
				}
			}
		}

		float moveDuration = (float) m_moveFrames / 30f;
		// Zero move frames turn off the lunge.
		if (moveDuration > 0f) {
			float moveProgress = Mathf.Clamp01((Time.time - m_moving) / moveDuration);
			MoveToProgress(moveProgress);
		}

		SageController animator = Animator;
		if (animator != null) {
			animator.SetFloat("AttackSpeed", Controller.CalculateAttackSpeed());
		}

		return true;
	}

	public override void Complete() {
		SageController animator = Animator;
		if (animator != null) {
			animator.SetStateExitedDelegate("Default", m_animation, null);

			if (!string.IsNullOrEmpty(m_animationLoopEnd)) {
				animator.SetStateExitedDelegate("Default", m_animationLoopEnd, null);
			}

			animator.SetGlobalSpeed(1f);

			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
			animatorEvents.OnAnimationEvent -= OnAnimationEvent;
		}

		// Counts a countered attack like a hit when reporting to AIManager.
		AIManager.Instance.OnCombatantMeleeAttack(m_target, Controller, m_hasHit || m_countered);

		OnParryWindowClose();

		m_lastDistance = 0f;
		m_isLooping = false;
		m_hasHit = false;
		m_isPlayingAntic = false;
		m_countered = false;
		m_wasBlockable = false;
		m_isPaused = false;

		if (m_trail) {
			OnTrailStop();
		}

		// Ends the antic and pause coroutines after global speed is restored above; CancelInvoke
		// drops a pending AnimationLoopEnd.
		StopAllCoroutines();
		CancelInvoke();

		base.Complete();
	}

	private void MoveToProgress(float a_progress) {
		// Only the change since the last call is moved, in a direction re-aimed at the target each
		// step unless countered.
		float distance = Mathf.Clamp01(m_moveCurve.Evaluate(a_progress)) * m_distanceToTravel;
		float move = distance - m_lastDistance;

		if (move != 0) {
			Vector3 direction = Actor.transform.forward;
			if (m_target != null && !m_countered) {
				direction = m_target.transform.position - Actor.transform.position;
			}
			direction.y = 0;
			direction.Normalize();

			Vector3 moveVector = direction * move;
			NavMeshAgent.Move(moveVector);
		}

		m_lastDistance = distance;
	}

	private void AnimationLoopEnd() {
		Animator.SendMessage("Trigger", m_animationLoopEnd);
	}

	private void OnAnimationExit() {
		if (string.IsNullOrEmpty(m_animationLoopEnd)) {
			Complete();
		} else {
			// Looping stops turning until AnimationLoopEnd triggers the end animation, whose exit
			// completes the action.
			m_isLooping = true;
			Invoke("AnimationLoopEnd", m_animationLoopDuration);
		}
	}

	private void OnAnimationLoopEndExit() {
		Complete();
	}

	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent) {
		// Only events from the main animation count; the loop-end animation's events are ignored.
		if (!a_animatorEvents.IsEventFromState(m_animation, a_animationEvent)) {
			return;
		}

		switch (a_animationEvent.stringParameter) {
			case "hit":				OnHit();				break;
			case "parry":			OnParryWindowOpen();	break;
			case "antic_start":		OnStartAntic();			break;
			case "antic_stop":		OnStopAntic();			break;
			case "attack":			OnAttack();				break;
			case "trail_start":		OnTrailStart();			break;
			case "trail_stop":		OnTrailStop();			break;
		}
	}

	private void OnHit() {
		if (!m_hasHit) {
			m_hasHit = true;

			if (CanHit) {
				CombatEffect.Apply(this, new CombatTarget(m_target), Actor.transform);
				m_result = true;
			}

			// The parry window closes at the hit even when CanHit fails.
			OnParryWindowClose();
		}
	}

	private void OnParryWindowOpen() {
		m_parryTime = Time.time;
		// CombatUtils.IsBlockable receives this container, whose IsBlockable also checks
		// IgnoreHits.
		m_wasBlockable = CombatUtils.IsBlockable(this);
		CombatUtils.StartParryEffect(EffectSet, Model, m_wasBlockable);
	}

	private void OnParryWindowClose() {
		if (m_parryTime != null) {
			CombatUtils.StopParryEffect(EffectSet, Model, m_wasBlockable);
			m_parryTime = null;
		}
	}

	private void OnAttack() {
		EffectSet.Trigger("attack", Model);
	}

	private void OnStartAntic() {
		m_isPlayingAntic = true;
		StartCoroutine(PlayAntic());
	}

	private void OnStopAntic() {
		m_isPlayingAntic = false;
	}

	private void OnTrailStart() {
		m_trail = true;
		EffectSet.Trigger(m_trailStart, Model);
	}

	private void OnTrailStop() {
		m_trail = false;
		EffectSet.Trigger(m_trailStop, Model);
	}

	private System.Collections.IEnumerator PlayAntic() {
		// Slows the animator until antic_stop, and keeps it slow while countered; if already
		// countered, nothing changes.
		if (!m_countered) {
			Animator.SetGlobalSpeed(m_anticSpeed);
		
			while (m_isPlayingAntic || m_countered) {
				yield return null;
			}

			Animator.SetGlobalSpeed(1f);
		}
	}

	private System.Collections.IEnumerator PlayPause() {
		// Ramps from the current speed to 0 over 0.1 s; halfway, at 0.05 s, speed is half the
		// start value.
		float speed = Animator.GetGlobalSpeed();
		float time = Time.time;
		while (Time.time - time < 0.1f) {
			float t = (Time.time - time) / 0.1f;
			Animator.SetGlobalSpeed(speed * (1f - t));
			yield return null;
		}

		Animator.SetGlobalSpeed(0f);
	}

	private System.Collections.IEnumerator PlayUnpause() {
		float time = Time.time;
		// Ramps speed from 0 back to 1 over 0.1 s.
		while (Time.time - time < 0.1f) {
			float t = (Time.time - time) / 0.1f;
			Animator.SetGlobalSpeed(t);
			yield return null;
		}

		Animator.SetGlobalSpeed(1f);
	}

	/************************
	 * IActionParry *
	 ***********************/

	public float? ParryTime {
		get {
			return m_parryTime;
		}
	}

	public bool CanCounter {
		get {
			return m_wasBlockable;
		}
	}

	public void Counter(bool a_pause) {
		m_countered = true;
		if (a_pause) {
			m_isPaused = true;
			// Started by name so CounterCancel can stop it by the same name.
			StartCoroutine("PlayPause");
		}
	}

	public void CounterCancel() {
		// Does nothing unless Counter paused the animation.
		if (m_isPaused) {
			m_isPaused = false;
			StopCoroutine("PlayPause");
			StartCoroutine(PlayUnpause());
		}
	}

	/*****************
	 * IActionResult *
	 *****************/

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

	/*********************
	 * IActionAICombat *
	 ********************/
	public bool IsPolite { get { return true; } }

	/**************************
	 * ICombatEffectContainer *
	 **************************/

	public Targetable Source {
		get {
			return Targetable;
		}
	}

	public Model Model {
		get {
			return Controller.Model;
		}
	}

	public EffectSet EffectSet {
		get {
			return Controller.EffectSet;
		}
	}

	public IEnumerable<CombatEffect> CombatEffects {
		get {
			// Effects are the CombatEffect children of m_effects, or of this object when it is
			// unset.
			return ObjectUtils.GetChildren<CombatEffect>(m_effects != null ? m_effects : transform);
		}
	}

	public CombatSourceInfo CombatSourceInfo {
		get {
			return CombatUtils.GetCombatSourceInfo(Source, m_combatSource);
		}
	}

	public bool IsBlockable {
		get {
			// Not blockable while the controller's IgnoreHits is nonzero.
			return m_isBlockable && Controller.IgnoreHits == 0;
		}
	}

	public bool IsInterceptable {
		get {
			return m_isInterceptable;
		}
	}

}
