/*
 * Runs a chained melee combo for an AI actor that stops early when its first swing misses. Begin
 * faces the target, triggers the opening animation, registers exit handlers for the opening, two
 * alternating attack states and their end states, and resets an optional combat counter. The
 * opening's exit draws a random number of attacks; each exit then plays the other attack or, with
 * none left, the matching end animation, whose exit calls Complete. Hits only apply effects when
 * the target is within range and angle, and antic events slow the animator until stopped. Complete
 * reports to the AIManager whether any hit landed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActionMeleeRatman : Action, IActionAICombat, IActionTarget, ICombatEffectContainer
{
	/// <summary>
	/// Range is scaled by the controller's AIScale in CanHit; the angle is in the units
	/// Targetable.Angle returns.
	/// </summary>
	[SerializeField] private float m_maximumSeparation = 2.5f;
	[SerializeField] private float m_maximumAngle = 45.0f;

	[SerializeField] private float m_rotationRate = 90.0f;

	[SerializeField] private float m_anticSpeed = 0.15f;

	[SerializeField] private string m_animation = "Melee";
	[SerializeField] private string m_animationFirst = "MeleeFirst";
	[SerializeField] private string m_animationSecond = "MeleeSecond";
	[SerializeField] private string m_animationFirstEnd = "MeleeFirstEnd";
	[SerializeField] private string m_animationSecondEnd = "MeleeSecondEnd";

	[SerializeField] private int m_numberOfAttacksMinimum = 3;
	[SerializeField] private int m_numberOfAttacksMaximum = 5;

	[SerializeField] private Transform m_effects = null;

	/// <summary>
	/// Combat counter reset at each Begin when an id is set.
	/// </summary>
	[SerializeField] private string m_counterId = null;

	[SerializeField] private string m_firstTrailStart = null;
	[SerializeField] private string m_firstTrailStop = null;
	[SerializeField] private string m_secondTrailStart = null;
	[SerializeField] private string m_secondTrailStop = null;

	private Targetable m_target = null;
	private float? m_parryTime = null;

	private int m_numberOfAttacks = 0;
	private bool m_trail = false;
	/// <summary>
	/// Set when the opening finishes and cleared by the first hit that lands.
	/// </summary>
	private bool m_first = false;
	private bool m_isPlayingAntic = false;

	CombatCategory ICombatEffectContainer.Category { get { return CombatCategory.LightMelee; } }
	CombatStage ICombatEffectContainer.Stage { get { return CombatStage.Start; } }

	private AIController Controller { get { return Actor.GetComponent<AIController>(); } }
	private SageController Animator { get { return Controller.Animator; } }
	private NavMeshAgent NavMeshAgent { get { return Actor.GetComponent<NavMeshAgent>(); } }
	private Targetable Targetable { get { return Actor.GetComponent<Targetable>(); } }

	private bool CanHit
	{
		get
		{
			Targetable targetable = Targetable;

			float distance = targetable.Distance(m_target);
			float angle = targetable.Angle(m_target);

			// With m_maximumSeparation 2.5 and AIScale 1.2 the target must be closer than 3.0, and
			// also inside the angle limit.
			return (distance < m_maximumSeparation * Controller.AIScale && angle < m_maximumAngle);
		}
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
			animator.SetStateExitedDelegate("Default", m_animationFirst, OnAnimationFirstExit);
			animator.SetStateExitedDelegate("Default", m_animationSecond, OnAnimationSecondExit);
			animator.SetStateExitedDelegate("Default", m_animationFirstEnd, OnAnimationEndExit);
			animator.SetStateExitedDelegate("Default", m_animationSecondEnd, OnAnimationEndExit);

			AnimatorEvents events = AnimatorEvents.Get(animator);
			events.OnAnimationEvent += OnAnimationEvent;
		}

		if (!string.IsNullOrEmpty(m_counterId))
			CombatManager.Instance.ResetCounter(m_counterId);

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
			// Restores normal speed in case an antic was still slowing the animator.
			animator.SetGlobalSpeed(1.0f);

			AnimatorEvents events = AnimatorEvents.Get(animator);
			events.OnAnimationEvent -= OnAnimationEvent;
		}

		// Passes true when a hit has landed since the combo began, since m_first is cleared by a
		// landed hit.
		AIManager.Instance.OnCombatantMeleeAttack(m_target, Controller, !m_first);

		if (m_trail)
		{
			OnTrailStop(m_firstTrailStop);
			OnTrailStop(m_secondTrailStop);
		}
		
		OnParryWindowClose();

		m_parryTime = null;
		m_isPlayingAntic = false;

		// Ends a PlayAntic coroutine still waiting for antic_stop.
		StopAllCoroutines();
		CancelInvoke();

		base.Complete();
	}

	private void OnAnimationExit()
	{
		// Unity's integer Random.Range excludes the maximum, so the defaults 3 and 5 give 3 or 4
		// attacks.
		m_numberOfAttacks = UnityEngine.Random.Range(m_numberOfAttacksMinimum, m_numberOfAttacksMaximum);
			
		m_first = true;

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

	private void StartNextAttack(string a_nextAnimation, string a_endAnimation)
	{
		// With 3 attacks the states run First, Second, First, Second, then SecondEnd.
		if (m_numberOfAttacks > 0)
		{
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

	private void OnAnimationEndExit()
	{
		Complete();
	}

	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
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
			case "antic_start":
				OnStartAntic();
				break;
			case "antic_stop":
				OnStopAntic();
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
		// A swing outside range or angle applies no effect.
		if (CanHit)
		{
			CombatEffect.Apply(this, new CombatTarget(m_target), Actor.transform);
			m_first = false;
		}
		else if (m_first)
			m_numberOfAttacks = 0;

		// Closes the parry window whether or not the swing connected.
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
			CombatUtils.StopParryEffect(EffectSet, Model, false);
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

	private IEnumerator PlayAntic()
	{
		Animator.SetGlobalSpeed(m_anticSpeed);
		
		// The animator stays at m_anticSpeed until antic_stop clears the flag or Complete stops
		// the coroutine.
		while (m_isPlayingAntic)
			yield return null;

		Animator.SetGlobalSpeed(1.0f);
	}

	public Targetable Target { get{ return m_target; } }
	public bool IsPolite { get { return false; } }

	public Targetable Source { get { return Targetable; } }
	public Model Model { get { return Controller.Model; } }
	public EffectSet EffectSet { get { return Controller.EffectSet; } }
	public IEnumerable<CombatEffect> CombatEffects { get { return (m_effects != null ? m_effects : transform).GetChildren<CombatEffect>(); } }
	public CombatSourceInfo CombatSourceInfo { get { return CombatUtils.GetCombatSourceInfo(Source, CombatSource.Primary); } }

	/// <summary>
	/// This combo can never be blocked or intercepted.
	/// </summary>
	public bool IsBlockable { get { return false; } }
	public bool IsInterceptable { get { return false; } }
}
