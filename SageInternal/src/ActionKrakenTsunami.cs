/*
 * Runs the kraken's tsunami attack as a timed three-step sequence. Appear comes first, then Attack
 * after m_timeBeforeAttack seconds, then Disappear after m_timeAfterAttack seconds, and each step
 * triggers its own animation. Animation events from those states move the kraken to a random
 * tsunami location and back, and apply this object's combat effects. The exit of the disappear
 * animation completes the action. Complete cancels the pending timer and removes the animator
 * hooks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActionKrakenTsunami : Action, ICombatEffectContainer
{
	private enum State
	{
		Appear,
		Attack,
		Disappear
	}

	[SerializeField]
	private Transform m_effects;

	[SerializeField]
	private float m_timeBeforeAttack = 3f;

	[SerializeField]
	private float m_timeAfterAttack = 3f;

	[SerializeField]
	private string m_animationAppear = "TsunamiAppear";

	[SerializeField]
	private string m_animationAttack = "TsunamiAttack";

	[SerializeField]
	private string m_animationDisappear = "TsunamiDisappear";

	/// <summary>
	/// Read by GotoNextState to choose the next step.
	/// </summary>
	private State m_state;

	/// <summary>
	/// The kraken's pose, saved on the "appear" event and restored on "disappear".
	/// </summary>
	private Vector3 m_position;

	private Quaternion m_rotation;

	CombatCategory ICombatEffectContainer.Category => CombatCategory.Ability;

	CombatStage ICombatEffectContainer.Stage => CombatStage.None;

	private KrakenController Controller => base.Actor.GetComponent<KrakenController>();

	private SageController Animator => Controller.Animator;

	private Targetable Targetable => base.Actor.GetComponent<Targetable>();

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}
		SageController animator = Animator;
		if (animator != null)
		{
			// Only the disappear animation's exit ends the action; the earlier steps advance by
			// timer.
			animator.SetStateExitedDelegate("Default", m_animationDisappear, OnAnimationExit);
			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
			animatorEvents.OnAnimationEvent += OnAnimationEvent;
		}
		SetStateAppear();
		return true;
	}

	public override void Complete()
	{
		// Stops a pending step from firing after completion. The method is named by string here
		// and in Invoke, so renaming it breaks both calls.
		CancelInvoke("GotoNextState");
		SageController animator = Animator;
		if (animator != null)
		{
			animator.SetStateExitedDelegate("Default", m_animationDisappear, null);
			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
			animatorEvents.OnAnimationEvent -= OnAnimationEvent;
		}
		base.Complete();
	}

	private void SetStateAppear()
	{
		m_state = State.Appear;
		Animator.SendMessage("Trigger", m_animationAppear);
		Invoke("GotoNextState", m_timeBeforeAttack);
	}

	private void SetStateAttack()
	{
		m_state = State.Attack;
		Animator.SendMessage("Trigger", m_animationAttack);
		Invoke("GotoNextState", m_timeAfterAttack);
	}

	private void SetStateDisappear()
	{
		m_state = State.Disappear;
		Animator.SendMessage("Trigger", m_animationDisappear);
	}

	private void GotoNextState()
	{
		switch (m_state)
		{
		case State.Appear:
			SetStateAttack();
			break;
		case State.Attack:
			SetStateDisappear();
			break;
		// Disappear schedules no further timer, so this is reached only for a state with no next
		// step.
		default:
			throw new System.NotSupportedException();
		}
	}

	private void OnAnimationExit()
	{
		Complete();
	}

	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		if (a_animatorEvents.IsEventFromState(m_animationAppear, a_animationEvent) || a_animatorEvents.IsEventFromState(m_animationAttack, a_animationEvent) || a_animatorEvents.IsEventFromState(m_animationDisappear, a_animationEvent))
		{
			switch (a_animationEvent.stringParameter)
			{
			case "hit":
				OnHit();
				break;
			case "appear":
				OnAppear();
				break;
			case "disappear":
				OnDisappear();
				break;
			}
		}
	}

	private void OnHit()
	{
		// Applied on every "hit" event, with the kraken's own Targetable as the target; the
		// returned mask is discarded.
		CombatEffect.Apply(this, new CombatTarget(Targetable), base.Actor.transform);
	}

	private void OnAppear()
	{
		Transform[] tsunamiLocations = KrakenDescriptor.Instance.TsunamiLocations;
		Transform tsunamiLocation = tsunamiLocations[Random.Range(0, tsunamiLocations.Length)];
		Transform krakenTransform = Controller.transform;
		m_position = krakenTransform.position;
		m_rotation = krakenTransform.rotation;
		// Moves the kraken to the chosen location's pose after saving its current one.
		krakenTransform.position = tsunamiLocation.position;
		krakenTransform.rotation = tsunamiLocation.rotation;
	}

	private void OnDisappear()
	{
		Transform krakenTransform = Controller.transform;
		krakenTransform.position = m_position;
		krakenTransform.rotation = m_rotation;
	}

	private void OnVulnerableStart()
	{
		Targetable.enabled = true;
	}

	private void OnVulnerableStop()
	{
		Targetable.enabled = false;
	}

	public Targetable Source => Targetable;

	public Model Model => Controller.Model;

	public EffectSet EffectSet => Controller.EffectSet;

	public IEnumerable<CombatEffect> CombatEffects => ObjectUtils.GetChildren<CombatEffect>(m_effects != null ? m_effects : base.transform);

	/// <summary>
	/// Reported as a secondary combat source of this kraken.
	/// </summary>
	public CombatSourceInfo CombatSourceInfo => CombatUtils.GetCombatSourceInfo(Source, CombatSource.Secondary);

	public bool IsBlockable => false;

	public bool IsInterceptable => false;
}
