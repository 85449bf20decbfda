/*
 * Runs one scripted melee attack for an AI actor. Begin turns the actor to face the controller's
 * target, starts the attack animation and subscribes to its events. Each Process frame turns the
 * actor toward the target, picks the current entry of m_moves by elapsed time and pushes the actor
 * forward along that move's curve. Animation events apply combat effects, open the parry window,
 * slow the animator and fire trail effects. The animation's exit, or an outside call, runs
 * Complete, which undoes the Begin setup; Check refuses a new start until the cooldown set in
 * Begin has passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActionMeleeBanditQueen : Action, IActionAICombat, IActionCondition, IActionParry, IActionTarget, ICombatEffectContainer
{
	/// <summary>
	/// Base cooldown in seconds; the Cooldown property scales it by the controller's multiplier.
	/// </summary>
	[SerializeField] private float m_cooldown = 0.0f;

	[SerializeField] private float m_rotationRate = 90.0f;

	[SerializeField] private string m_animation = "Queen";

	[SerializeField] private float m_anticSpeed = 0.15f;

	[SerializeField] private bool m_isInterceptable = true;

	[SerializeField] private Transform m_effects = null;

	/// <summary>
	/// Timed forward lunges, with StartFrame and Frames counted at 30 per second from Begin;
	/// Process reads entry 0 unconditionally, so this needs at least one entry.
	/// </summary>
	[SerializeField] private Move[] m_moves = null;

	[SerializeField] private string m_trailStart = null;
	[SerializeField] private string m_trailStop = null;

	private Targetable m_target = null;
	/// <summary>
	/// Null while no parry window is open, otherwise the time it opened; ParryTime exposes it.
	/// </summary>
	private float? m_parryTime = null;

	/// <summary>
	/// Time.time at Begin, the zero point for every move's StartFrame.
	/// </summary>
	private float m_time = 0.0f;
	/// <summary>
	/// Distance the current move has already pushed the actor, so each frame moves only the
	/// difference.
	/// </summary>
	private float m_lastDistance = 0.0f;
	private float m_nextAvailableTime = 0.0f;
	private int m_moveIndex = 0;
	private bool m_isPlayingAntic = false;
	private bool m_trail = false;

	CombatCategory ICombatEffectContainer.Category { get { return CombatCategory.LightMelee; } }
	CombatStage ICombatEffectContainer.Stage { get { return CombatStage.Start; } }

	private AIController Controller { get { return Actor.GetComponent<AIController>(); } }
	private SageController Animator { get { return Controller.Animator; } }
	private NavMeshAgent NavMeshAgent { get { return Actor.GetComponent<NavMeshAgent>(); } }
	private Targetable Targetable { get { return Actor.GetComponent<Targetable>(); } }

	private bool IsCoolingDown { get { return (m_nextAvailableTime > Time.time); } }

	/// <summary>
	/// For example m_cooldown 2 with a CooldownMultiplier of 1.5 gives 3 seconds.
	/// </summary>
	private float Cooldown { get { return m_cooldown * Controller.CooldownMultiplier; } }

	public override bool Begin()
	{
		if (!base.Begin())
			return false;
		
		m_time = Time.time;

		// The cooldown runs from the start of the attack, not from its end.
		m_nextAvailableTime = Time.time + Cooldown;

		AIController controller = Controller;
		// Stays set for the whole attack and is cleared only in Complete.
		controller.ForceBlock = true;

		m_target = controller.Target;

		// Flattened to the horizontal plane so the actor turns only about its vertical axis.
		Vector3 forward = m_target.transform.position - Actor.transform.position;
		forward.y = 0.0f;
		forward.Normalize();

		Actor.transform.rotation = Quaternion.LookRotation(forward);

		SageController animator = Animator;
		if (animator != null)
		{
			animator.SendMessage("Trigger", m_animation);
			// Leaving the attack state ends the action through OnAnimationExit.
			animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);
			animator.SetFloat("AttackSpeed", controller.CalculateAttackSpeed());

			AnimatorEvents events = AnimatorEvents.Get(animator);
			events.OnAnimationEvent += OnAnimationEvent;
		}

		return true;
	}

	public override bool Process()
	{
		if (!base.Process())
			return false;

		Transform actorTransform = Actor.transform;

		Vector3 forward = m_target.transform.position - actorTransform.position;
		forward.y = 0.0f;
		forward.Normalize();

		// The flattened direction is zero when the target is straight above or below the actor,
		// and turning is skipped then.
		if (forward.sqrMagnitude > 0.0f)
		{
			Quaternion desired = Quaternion.LookRotation(forward);
			Quaternion original = actorTransform.rotation;
			// m_rotationRate is degrees per second; 90 at 60 frames per second allows 1.5 degrees
			// per frame.
			float rate = m_rotationRate * Time.deltaTime;
			if (rate != 0.0f)
				actorTransform.rotation = Quaternion.RotateTowards(original, desired, rate);
		}

		// Picks the last move whose start has passed; with StartFrames 0 and 15, at 0.6 seconds in
		// index 1 is chosen (its start is 0.5 s), and before any start index 0 is used.
		int moveIndex = 0;
		for (int i = 0; i < m_moves.Length; ++i)
		{
			Move move = m_moves[i];
			float startTime = m_time + move.StartFrame / 30.0f;
			if (Time.time > startTime)
				moveIndex = i;
		}

		if (moveIndex != m_moveIndex)
		{
			m_moveIndex = moveIndex;
			// A new move measures its distance from zero again.
			m_lastDistance = 0.0f;
		}

		Move current = m_moves[m_moveIndex];
		float seconds = current.Frames / 30.0f;
		if (seconds > 0.0f)
		{
			float startTime = m_time + current.StartFrame / 30.0f;
			// With StartFrame 15 and Frames 15, 0.75 s after Begin gives (0.75 - 0.5) / 0.5 = 0.5;
			// before the start it clamps to 0.
			float progress = Mathf.Clamp01((Time.time - startTime) / seconds);
			MoveToProgress(progress);
		}

		SageController animator = Animator;
		if (animator != null)
		{
			animator.SetFloat("AttackSpeed", Controller.CalculateAttackSpeed());
		}

		return true;
	}

	public override void Complete()
	{
		SageController animator = Animator;
		if (animator != null)
		{
			animator.SetStateExitedDelegate("Default", m_animation, null);

			AnimatorEvents events = AnimatorEvents.Get(animator);
			events.OnAnimationEvent -= OnAnimationEvent;
		}

		AIController controller = Controller;
		controller.ForceBlock = false;

		if (m_trail)
			OnTrailStop();
		
		OnParryWindowClose();

		m_lastDistance = 0.0f;

		if (animator != null)
			animator.SetGlobalSpeed(1.0f);

		m_isPlayingAntic = false;

		m_moveIndex = 0;

		// Ends a PlayAntic coroutine that is still waiting; the global speed is set back to 1
		// above, since that coroutine no longer does it.
		StopAllCoroutines();
		CancelInvoke();

		base.Complete();
	}

	private void MoveToProgress(float a_progress)
	{
		Move current = m_moves[m_moveIndex];
		// Clamping keeps the travelled distance between 0 and the move's Distance, even for curves
		// that overshoot.
		float normalized = Mathf.Clamp01(current.Curve.Evaluate(a_progress));
		float distanceTraveled = normalized * current.Distance;

		float distanceDelta = distanceTraveled - m_lastDistance;
		if (distanceDelta != 0.0f)
		{
			// Pushes along the current facing, which Process keeps turning toward the target.
			Vector3 delta = Actor.transform.forward * distanceDelta;
			NavMeshAgent.Move(delta);
		}

		m_lastDistance = distanceTraveled;
	}

	private void OnAnimationExit()
	{
		Complete();
	}

	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		// Only events raised by the attack state are handled.
		if (!a_animatorEvents.IsEventFromState(m_animation, a_animationEvent))
			return;
			
		switch (a_animationEvent.stringParameter)
		{
			case "hit":
				OnHit();
				break;
			case "parry":
				OnParryWindowOpen();
				break;
			case "antic_start":
				OnStartAntic();
				break;
			case "antic_stop":
				OnStopAntic();
				break;
			case "trail_start":
				OnTrailStart();
				break;
			case "trail_stop":
				OnTrailStop();
				break;
		}
	}

	private void OnHit()
	{
		CombatEffect.Apply(this, new CombatTarget(m_target), Actor.transform);
		// Landing the hit ends the parry window.
		OnParryWindowClose();
	}

	private void OnParryWindowOpen()
	{
		m_parryTime = Time.time;
		CombatUtils.StartParryEffect(EffectSet, Model, false);
	}

	private void OnParryWindowClose()
	{
		if (m_parryTime != null)
		{
			CombatUtils.StopParryEffect(EffectSet, Model, false);
			m_parryTime = null;
		}
	}

	private void OnStartAntic()
	{
		m_isPlayingAntic = true;
		StartCoroutine(PlayAntic());
	}

	private void OnStopAntic()
	{
		m_isPlayingAntic = false;
	}

	private void OnTrailStart()
	{
		m_trail = true;
		EffectSet.Trigger(m_trailStart, Model);
	}

	private void OnTrailStop()
	{
		m_trail = false;
		EffectSet.Trigger(m_trailStop, Model);
	}

	private IEnumerator PlayAntic()
	{
		Animator.SetGlobalSpeed(m_anticSpeed);
		
		while (m_isPlayingAntic)
			yield return null;

		Animator.SetGlobalSpeed(1.0f);
	}

	public float? ParryTime { get { return m_parryTime; } }

	[Serializable]
	public class Move
	{
		public float Distance;
		public AnimationCurve Curve;
		public int StartFrame;
		public int Frames;
	}

	public bool CanCounter { get { return false; } }
	/// <summary>
	/// CanCounter is false, so these members are not meant to be called.
	/// </summary>
	public void Counter(bool a_pause) { throw new NotSupportedException(); }
	public void CounterCancel() { throw new NotSupportedException(); }
	public Targetable Target { get{ return m_target; } }
	public bool IsPolite { get { return false; } }

	public bool Check()
	{
		// Cooldown is the only condition that blocks this action.
		if (IsCoolingDown) return false;
		return true;
	}

	public Targetable Source { get { return Targetable; } }
	public Model Model { get { return Controller.Model; } }
	public EffectSet EffectSet { get { return Controller.EffectSet; } }
	/// <summary>
	/// Effects are the CombatEffect children of m_effects, or of this object when that is unset.
	/// </summary>
	public IEnumerable<CombatEffect> CombatEffects { get { return (m_effects != null ? m_effects : transform).GetChildren<CombatEffect>(); } }
	public CombatSourceInfo CombatSourceInfo { get { return CombatUtils.GetCombatSourceInfo(Source, CombatSource.Primary); } }

	public bool IsBlockable { get { return false; } }
	public bool IsInterceptable { get { return m_isInterceptable; } }
}
