/*
 * Runs an ability that can be used only when the actor's own health ratio is below
 * m_healthThreshold and the cooldown has passed. Begin fixes the controller's target, starts the
 * cooldown and plays the animation. On the "hit" event, the actor heals by a share of the target's
 * current health, then applies the child combat effects to the target. Leaving the animation state
 * calls Complete, which removes the exit delegate and the event subscription.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionSacrificeLich : Action, IActionCondition, IActionTarget, ICombatEffectContainer
{
	[SerializeField] private Transform m_effects;
	[SerializeField] private float m_healthThreshold = 0.5f;
	[SerializeField] private float m_healthRatio = 0.5f;
	[SerializeField] private float m_cooldown = 20.0f;
	[SerializeField] private string m_animation = "Ability";

	private Targetable m_target;

	private float m_nextAvailableTime;

	CombatCategory ICombatEffectContainer.Category { get { return CombatCategory.Ability; } }
	CombatStage ICombatEffectContainer.Stage { get { return CombatStage.StartUp; } }

	private AIController Controller
	{
		get { return Actor.GetComponent<AIController>(); }
	}

	private Targetable Targetable
	{
		get { return Actor.GetComponent<Targetable>(); }
	}

	private Destroyable Destroyable
	{
		get { return Actor.GetComponent<Destroyable>(); }
	}

	private SageController Animator
	{
		get { return this.Controller.Animator; }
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

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}

		m_target = this.Controller.Target;

		// The cooldown is scaled by the controller's CooldownMultiplier: 20 seconds at a
		// multiplier of 0.5 gives 10.
		m_nextAvailableTime = Time.time + this.Cooldown;

		SageController animator = this.Animator;

		animator.SendMessage("Trigger", m_animation);
		animator.SetStateExitedDelegate("Default", m_animation, this.OnAnimationExit);

		AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);

		animatorEvents.OnAnimationEvent += this.OnAnimationEvent;

		return true;
	}

	public override void Complete()
	{
		SageController animator = this.Animator;

		animator.SetStateExitedDelegate("Default", m_animation, null);

		AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);

		animatorEvents.OnAnimationEvent -= this.OnAnimationEvent;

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
		// Only events from the m_animation state can trigger the heal.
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
		// If the target has no Destroyable, no heal is made, but the combat effects below are
		// still applied.
		Destroyable targetDestroyable = m_target.GetComponent<Destroyable>();

		if (targetDestroyable != null)
		{
			// The heal scales with the target's current health, not the actor's: a target at 80
			// with the default ratio 0.5 gives the actor 40.
			float healAmount = targetDestroyable.CurrentHealth * m_healthRatio;

			Destroyable.Heal heal = new Destroyable.Heal();

			heal.Container = this;
			heal.Amount = healAmount;

			this.Destroyable.ApplyHeal(heal);
		}

		CombatEffect.Apply(this, new CombatTarget(m_target), this.Actor.transform);
	}

	public bool Check()
	{
		if (this.IsCoolingDown)
		{
			return false;
		}

		// Greater-or-equal fails, so at the default 0.5 an actor at exactly half health cannot use
		// this ability, while one at 0.49 can.
		if (this.Destroyable.HealthRatio >= m_healthThreshold)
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
			return null;
		}
	}

	public bool IsBlockable { get { return false; } }
	public bool IsInterceptable { get { return false; } }
}
