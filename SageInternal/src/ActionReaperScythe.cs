/*
 * Runs a reaper's heavy melee scythe swing as a timed action. Begin captures the controller's
 * target, starts the cooldown, triggers the animation and subscribes to its events. A "hit" event
 * from that state applies the child combat effects only if the target is still close enough and
 * within the angle. When the animation state exits, Complete is called, which unhooks both
 * callbacks; Check gates reuse on the cooldown alone.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionReaperScythe : Action, IActionCondition, IActionTarget, ICombatEffectContainer
{
	[SerializeField] private Transform m_effects;
	[SerializeField] private float m_cooldown;
	[SerializeField] private float m_maximumSeparation = 3.0f;
	[SerializeField] private float m_maximumAngle = 30.0f;
	[SerializeField] private string m_animation = "Scythe";

	private Targetable m_target;

	/// <summary>
	/// Time.time at which Check passes again; with m_cooldown 4 and a CooldownMultiplier of 1.5, a
	/// Begin at time 10 stores 16.
	/// </summary>
	private float m_nextAvailableTime;

	CombatCategory ICombatEffectContainer.Category { get { return CombatCategory.HeavyMelee; } }
	CombatStage ICombatEffectContainer.Stage { get { return CombatStage.StartUp; } }

	private ReaperController Controller
	{
		get { return Actor.GetComponent<ReaperController>(); }
	}

	private SageController Animator
	{
		get { return this.Controller.Animator; }
	}

	private Targetable Targetable
	{
		get { return Actor.GetComponent<Targetable>(); }
	}

	private bool IsCoolingDown
	{
		get { return m_nextAvailableTime > Time.time; }
	}

	private float Cooldown
	{
		get
		{
			return m_cooldown * this.Controller.CooldownMultiplier;
		}
	}

	private bool CanHit
	{
		get
		{
			Targetable targetable = this.Targetable;

			float separation = targetable.Distance(m_target);
			float angle = targetable.Angle(m_target);

			// Both limits are strict: with the defaults, a separation of exactly 3.0 misses, while
			// 2.5 at angle 20 hits. This is tested at the hit event, not at Begin, so a target
			// that moved away meanwhile is not struck.
			return
				separation < m_maximumSeparation &&
				angle < m_maximumAngle;
		}
	}

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}

		// The target is fixed here, so later changes to the controller's target do not redirect
		// this swing.
		m_target = this.Controller.Target;

		m_nextAvailableTime = Time.time + this.Cooldown;

		SageController animator = this.Animator;

		if (animator != null)
		{
			animator.SendMessage("Trigger", m_animation);
			// Completion is driven by the animation: when the m_animation state exits,
			// OnAnimationExit ends the action.
			animator.SetStateExitedDelegate("Default", m_animation, this.OnAnimationExit);
			animator.SetFloat("AttackSpeed", this.Controller.CalculateAttackSpeed());

			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);

			animatorEvents.OnAnimationEvent += this.OnAnimationEvent;
		}

		return true;
	}

	public override bool Process()
	{
		if (!base.Process())
		{
			return false;
		}

		// Refreshed on every Process so that changes in the computed attack speed reach the
		// animator during the swing.
		this.Animator.SetFloat("AttackSpeed", this.Controller.CalculateAttackSpeed());

		return true;
	}

	public override void Complete()
	{
		SageController animator = this.Animator;

		if (animator != null)
		{
			// Clearing the delegate and unsubscribing before base.Complete keeps a later exit or
			// hit event from reaching the finished action.
			animator.SetStateExitedDelegate("Default", m_animation, null);

			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);

			animatorEvents.OnAnimationEvent -= this.OnAnimationEvent;
		}

		base.Complete();
	}

	private void OnAnimationExit()
	{
		this.Complete();
	}

	private void OnAnimationEvent(
		AnimatorEvents animatorEvents,
		AnimationEvent animationEvent)
	{
		// Events from other states of the same animator are ignored.
		if (!animatorEvents.IsEventFromState(m_animation, animationEvent))
		{
			return;
		}

		switch (animationEvent.stringParameter)
		{
			case "hit":
				this.OnHit();
				break;
		}
	}

	private void OnHit()
	{
		if (this.CanHit)
		{
			CombatEffect.Apply(this, new CombatTarget(m_target), this.Actor.transform);
		}
	}

	public bool Check()
	{
		if (this.IsCoolingDown)
		{
			return false;
		}

		return true;
	}

	public Targetable Target { get { return m_target; } }

	public Targetable Source { get { return this.Targetable; } }

	public Model Model { get { return this.Controller.Model; } }

	public EffectSet EffectSet { get { return this.Controller.EffectSet; } }

	public IEnumerable<CombatEffect> CombatEffects {
		get
		{
			return ObjectUtils.GetChildren<CombatEffect>(m_effects != null ? m_effects : this.transform);
		}
	}

	public CombatSourceInfo CombatSourceInfo
	{
		get
		{
			return CombatUtils.GetCombatSourceInfo(this.Source, CombatSource.Primary);
		}
	}

	public bool IsBlockable { get { return false; } }
	public bool IsInterceptable { get { return false; } }
}
