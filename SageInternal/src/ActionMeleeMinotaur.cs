/*
 * Runs a chained melee combo for an AI actor. Begin faces the target, triggers the opening
 * animation and registers exit handlers for the opening, two alternating attack states and their
 * two end states. Each exit handler calls StartNextAttack, which plays the other attack and counts
 * down m_numberOfAttacks, and once that reaches zero plays the matching end animation, whose exit
 * calls Complete. Every attack after the opening starts a Move coroutine that lunges the actor
 * forward along m_moveCurve. A named combat timer may be registered in Start and is reset each
 * time the combo begins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActionMeleeMinotaur : Action, IActionAICombat, IActionTarget, ICombatEffectContainer
{
	[SerializeField] private float m_rotationRate = 90.0f;

	[SerializeField] private string m_animation = "Melee";
	[SerializeField] private string m_animationFirst = "MeleeFirst";
	[SerializeField] private string m_animationSecond = "MeleeSecond";
	[SerializeField] private string m_animationFirstEnd = "MeleeFirstEnd";
	[SerializeField] private string m_animationSecondEnd = "MeleeSecondEnd";

	/// <summary>
	/// Forward distance each attack after the opening pushes the actor.
	/// </summary>
	[SerializeField] private float m_distance = 1.0f;
	[SerializeField] private AnimationCurve m_moveCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
	[SerializeField] private int m_moveStartFrame = 0;
	/// <summary>
	/// Counted at 30 per second, so 16 frames last about 0.53 seconds; m_moveStartFrame delays the
	/// start the same way.
	/// </summary>
	[SerializeField] private int m_moveFrames = 16;

	/// <summary>
	/// Number of alternating attacks after the opening; with 5 the states run First, Second, First,
	/// Second, First, then FirstEnd.
	/// </summary>
	[SerializeField] private int m_numberOfAttacksTotal = 5;

	[SerializeField] private Transform m_effects = null;

	[SerializeField] private bool m_isBlockable = false;
	[SerializeField] private bool m_isInterceptable = false;

	[SerializeField] private string m_firstTrailStart = null;
	[SerializeField] private string m_firstTrailStop = null;
	[SerializeField] private string m_secondTrailStart = null;
	[SerializeField] private string m_secondTrailStop = null;

	[SerializeField] private string m_timerId = null;
	/// <summary>
	/// When set, the timer starts at the current time; otherwise it starts at float.MinValue.
	/// </summary>
	[SerializeField] private bool m_resetInitialTimer = false;

	private Targetable m_target = null;
	private float? m_parryTime = null;

	/// <summary>
	/// Distance the running Move coroutine has already applied, so each step moves only the
	/// difference.
	/// </summary>
	private float m_lastDistance = 0.0f;
	private int m_numberOfAttacks = 0;
	private bool m_trail = false;
	/// <summary>
	/// Blockable state captured when the parry window opened, reused when its effect is stopped.
	/// </summary>
	private bool m_wasBlockable = false;

	CombatCategory ICombatEffectContainer.Category { get { return CombatCategory.LightMelee; } }
	CombatStage ICombatEffectContainer.Stage { get { return CombatStage.Start; } }

	private AIController Controller { get { return Actor.GetComponent<AIController>(); } }
	private SageController Animator { get { return Controller.Animator; } }
	private NavMeshAgent NavMeshAgent { get { return Actor.GetComponent<NavMeshAgent>(); } }
	private Targetable Targetable { get { return Actor.GetComponent<Targetable>(); } }

	protected override void Start()
	{
		base.Start();

		if (!string.IsNullOrEmpty(m_timerId))
			CombatManager.Instance.AddTimer(m_timerId, (m_resetInitialTimer ? Time.time : float.MinValue));
	}

	public override bool Begin()
	{
		if (!base.Begin())
			return false;

		m_target = Controller.Target;

		Vector3 forward = m_target.transform.position - Actor.transform.position;
		forward.y = 0.0f;
		forward.Normalize();

		Actor.transform.rotation = Quaternion.LookRotation(forward);

		SageController animator = Animator;
		if (animator != null)
		{
			animator.SendMessage("Trigger", m_animation);
			animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);
			// First and Second chain into each other, and both end states finish the action.
			animator.SetStateExitedDelegate("Default", m_animationFirst, OnAnimationFirstExit);
			animator.SetStateExitedDelegate("Default", m_animationSecond, OnAnimationSecondExit);
			animator.SetStateExitedDelegate("Default", m_animationFirstEnd, OnAnimationEndExit);
			animator.SetStateExitedDelegate("Default", m_animationSecondEnd, OnAnimationEndExit);
			animator.SetFloat("AttackSpeed", Controller.CalculateAttackSpeed());

			AnimatorEvents events = AnimatorEvents.Get(animator);
			events.OnAnimationEvent += OnAnimationEvent;
		}

		if (!string.IsNullOrEmpty(m_timerId))
			CombatManager.Instance.ResetTimer(m_timerId);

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

		if (forward.sqrMagnitude > 0.0f)
		{
			Quaternion desired = Quaternion.LookRotation(forward);
			Quaternion original = actorTransform.rotation;
			float rate = m_rotationRate * Time.deltaTime;
			if (rate != 0.0f)
				actorTransform.rotation = Quaternion.RotateTowards(original, desired, rate);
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
			animator.SetStateExitedDelegate("Default", m_animationFirst, null);
			animator.SetStateExitedDelegate("Default", m_animationSecond, null);
			animator.SetStateExitedDelegate("Default", m_animationFirstEnd, null);
			animator.SetStateExitedDelegate("Default", m_animationSecondEnd, null);

			AnimatorEvents events = AnimatorEvents.Get(animator);
			events.OnAnimationEvent -= OnAnimationEvent;
		}

		if (m_trail)
		{
			OnTrailStop(m_firstTrailStop);
			OnTrailStop(m_secondTrailStop);
		}
		
		OnParryWindowClose();

		m_parryTime = null;
		m_lastDistance = 0.0f;
		m_wasBlockable = false;

		base.Complete();
	}

	/// <summary>
	/// Waits m_moveStartFrame / 30 seconds, then advances progress from 0 to 1 over m_moveFrames /
	/// 30 seconds.
	/// </summary>
	private IEnumerator Move()
	{
		float timer = 0.0f;

		float moveStartTime = m_moveStartFrame / 30.0f;
		while (timer < moveStartTime)
		{
			timer += Time.deltaTime;
			yield return null;
		}

		// Keeps the overshoot of the wait, so progress starts from the real elapsed time.
		timer -= moveStartTime;

		float moveTime = m_moveFrames / 30.0f;
		while (timer < moveTime)
		{
			float moveProgress = Mathf.Clamp01(timer / moveTime);
			MoveToProgress(moveProgress);

			timer += Time.deltaTime;

			yield return null;
		}

		// Ensures the full m_distance is reached even though the loop exits before progress 1.
		MoveToProgress(1.0f);
	}

	private void MoveToProgress(float a_progress)
	{
		float normalized = Mathf.Clamp01(m_moveCurve.Evaluate(a_progress));
		float distanceTraveled = normalized * m_distance;

		float distanceDelta = distanceTraveled - m_lastDistance;
		if (distanceDelta != 0.0f)
		{
			Vector3 delta = Actor.transform.forward * distanceDelta;
			NavMeshAgent.Move(delta);
		}

		m_lastDistance = distanceTraveled;
	}

	private void StartNextAttack(string a_nextAnimation, string a_endAnimation)
	{
		if (m_numberOfAttacks > 0)
		{
			// Each attack measures its lunge from zero again.
			m_lastDistance = 0.0f;

			StartCoroutine(Move());

			Animator.SendMessage("Trigger", a_nextAnimation);
			m_numberOfAttacks--;
		}
		else if (!string.IsNullOrEmpty(a_endAnimation))
		{
			Animator.SendMessage("Trigger", a_endAnimation);
		}
		else
		{
			Complete();
		}
	}
	private void OnAnimationExit()
	{
		// Refills the counter, so the count starts over each time the opening animation finishes.
		m_numberOfAttacks = m_numberOfAttacksTotal;
		StartNextAttack(m_animationFirst, null);
	}

	private void OnAnimationFirstExit()
	{
		StartNextAttack(m_animationSecond, m_animationFirstEnd);
	}

	private void OnAnimationSecondExit()
	{
		StartNextAttack(m_animationFirst, m_animationSecondEnd);
	}

	private void OnAnimationEndExit()
	{
		Complete();
	}

	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		// Events from the end states are ignored.
		if (!a_animatorEvents.IsEventFromState(m_animation, a_animationEvent)
			&& !a_animatorEvents.IsEventFromState(m_animationFirst, a_animationEvent)
			&& !a_animatorEvents.IsEventFromState(m_animationSecond, a_animationEvent))
			return;
			
		switch (a_animationEvent.stringParameter)
		{
			case "hit":
				OnHit();
				break;
			case "parry":
				OnParryWindowOpen();
				break;
			case "trail_right_start":
				OnTrailStart(m_firstTrailStart);
				break;
			case "trail_right_stop":
				OnTrailStop(m_firstTrailStop);
				break;
			case "trail_left_start":
				OnTrailStart(m_secondTrailStart);
				break;
			case "trail_left_stop":
				OnTrailStop(m_secondTrailStop);
				break;
		}
	}

	private void OnHit()
	{
		CombatEffect.Apply(this, new CombatTarget(m_target), Actor.transform);
	}

	private void OnParryWindowOpen()
	{
		m_parryTime = Time.time;
		// Stored so StopParryEffect gets the same flag that StartParryEffect got.
		m_wasBlockable = CombatUtils.IsBlockable(this);
		CombatUtils.StartParryEffect(EffectSet, Model, m_wasBlockable);
	}

	private void OnParryWindowClose()
	{
		// Stops the effect but leaves m_parryTime set; Complete clears it afterwards.
		if (m_parryTime != null)
			CombatUtils.StopParryEffect(EffectSet, Model, m_wasBlockable);
	}

	private void OnTrailStart(string a_trail)
	{
		m_trail = true;
		EffectSet.Trigger(a_trail, Model);
	}

	private void OnTrailStop(string a_trail)
	{
		m_trail = false;
		EffectSet.Trigger(a_trail, Model);
	}

	public Targetable Target { get{ return m_target; } }
	public bool IsPolite { get { return false; } }

	public Targetable Source { get { return Targetable; } }
	public Model Model { get { return Controller.Model; } }
	public EffectSet EffectSet { get { return Controller.EffectSet; } }
	public IEnumerable<CombatEffect> CombatEffects { get { return (m_effects != null ? m_effects : transform).GetChildren<CombatEffect>(); } }
	public CombatSourceInfo CombatSourceInfo { get { return CombatUtils.GetCombatSourceInfo(Source, CombatSource.Primary); } }

	/// <summary>
	/// Blockable only when configured so and the controller's IgnoreHits is zero.
	/// </summary>
	public bool IsBlockable { get { return m_isBlockable && Controller.IgnoreHits == 0; } }
	public bool IsInterceptable { get { return m_isInterceptable; } }
}
