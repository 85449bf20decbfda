/*
 * Runs a self-targeted AI ability driven by animation events. Begin starts the cooldown, records
 * the controller's target for melee or ranged attacks, triggers the animation and resets an
 * optional shared timer. Events from that state apply the child combat effects to the actor
 * itself, open a parry window with its effect, slow the animator during an antic span, or trigger
 * the attack effect. Complete restores the animator speed, reports melee or ranged outcomes with
 * whether a hit landed, closes any parry effect, clears the per-use state and stops coroutines.
 * Subclasses can narrow when it is usable by overriding Check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActionSelfAI : Action, IActionAICombat, IActionCondition, IActionTarget, ICombatEffectContainer
{
	[SerializeField] private Transform m_effects;
	[SerializeField] private float m_cooldown;
	[SerializeField] private float m_anticSpeed = 0.15f;
	[SerializeField] private string m_timerId;
	[SerializeField] private bool m_resetInitialTimer;
	[SerializeField] private bool m_isMeleeAttack;
	[SerializeField] private bool m_isRangedAttack;
	[SerializeField] private string m_animation = "Ability";

	private Targetable m_target;
	/// <summary>
	/// Set when the parry window opens; null means no parry effect was started, so closing the
	/// window has nothing to stop.
	/// </summary>
	private float? m_parryTime;

	private float m_nextAvailableTime;
	private bool m_hasHit;
	private bool m_isPlayingAntic;

	CombatCategory ICombatEffectContainer.Category { get { return CombatCategory.Ability; } }
	CombatStage ICombatEffectContainer.Stage { get { return CombatStage.StartUp; } }

	public float NextAvailableTime { get { return m_nextAvailableTime; } }

	private AIController Controller
	{
		get { return Actor.GetComponent<AIController>(); }
	}

	private SageController Animator
	{
		get { return this.Controller.Animator; }
	}

	protected Targetable Targetable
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

	protected override void Start()
	{
		base.Start();

		if (!string.IsNullOrEmpty(m_timerId))
		{
			CombatManager.Instance.AddTimer(m_timerId, m_resetInitialTimer ? Time.time: float.MinValue);
		}
	}

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}

		// Only melee or ranged uses record a target, which the matching AIManager report in
		// Complete needs; otherwise Target stays null.
		if (m_isMeleeAttack || m_isRangedAttack)
		{
			m_target = this.Controller.Target;
		}

		m_nextAvailableTime = Time.time + this.Cooldown;

		SageController animator = this.Animator;

		if (animator != null)
		{
			animator.SendMessage("Trigger", m_animation);
			animator.SetStateExitedDelegate("Default", m_animation, this.OnAnimationExit);

			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);

			animatorEvents.OnAnimationEvent += this.OnAnimationEvent;
		}

		if (!string.IsNullOrEmpty(m_timerId))
		{
			CombatManager.Instance.ResetTimer(m_timerId);
		}

		return true;
	}

	public override void Complete()
	{
		SageController animator = this.Animator;

		if (animator != null)
		{
			animator.SetStateExitedDelegate("Default", m_animation, null);
			// Resets the speed in case the action ends mid-antic, since StopAllCoroutines below
			// would otherwise leave PlayAntic's slowed speed in place.
			animator.SetGlobalSpeed(1.0f);

			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);

			animatorEvents.OnAnimationEvent -= this.OnAnimationEvent;
		}

		if (m_isMeleeAttack)
		{
			// m_hasHit tells the AIManager whether a "hit" event occurred before the action ended.
			AIManager.Instance.OnCombatantMeleeAttack(m_target, this.Controller, m_hasHit);
		}

		if (m_isRangedAttack)
		{
			AIManager.Instance.OnCombatantRangedAttack(m_target, this.Controller, m_hasHit);
		}

		this.OnParryWindowClose();

		m_parryTime = null;
		m_target = null;

		m_hasHit = false;
		m_isPlayingAntic = false;

		// Stops a PlayAntic loop that is still waiting for antic_stop.
		StopAllCoroutines();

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
		if (!animatorEvents.IsEventFromState(m_animation, animationEvent))
		{
			return;
		}

		switch (animationEvent.stringParameter)
		{
			case "hit":
				this.OnHit();
				break;
			case "parry":
				this.OnParryWindowOpen();
				break;
			case "antic_start":
				this.OnStartAntic();
				break;
			case "antic_stop":
				this.OnStopAntic();
				break;
			case "attack":
				this.OnAttack();
				break;
		}
	}

	private void OnHit()
	{
		m_hasHit = true;

		// The effects go to the actor's own Targetable, not to m_target.
		CombatEffect.Apply(this, new CombatTarget(this.Targetable), this.Actor.transform);

		// A hit ends any open parry window.
		this.OnParryWindowClose();
	}

	private void OnStartAntic()
	{
		m_isPlayingAntic = true;

		StartCoroutine(this.PlayAntic());
	}

	private void OnStopAntic()
	{
		m_isPlayingAntic = false;
	}

	private void OnParryWindowOpen()
	{
		m_parryTime = Time.time;

		CombatUtils.StartParryEffect(this.EffectSet, this.Model, false);
	}

	private void OnParryWindowClose()
	{
		if (m_parryTime != null)
		{
			CombatUtils.StopParryEffect(this.EffectSet, this.Model, false);
		}
	}

	private void OnAttack()
	{
		this.EffectSet.Trigger("attack", this.Model);
	}

	private IEnumerator PlayAntic()
	{
		// Slows the whole animator to m_anticSpeed (0.15 by default), then polls once per frame
		// until antic_stop clears m_isPlayingAntic.
		this.Animator.SetGlobalSpeed(m_anticSpeed);

		while (m_isPlayingAntic)
		{
			yield return null;
		}

		this.Animator.SetGlobalSpeed(1.0f);
	}

	public bool IsPolite { get { return true; } }

	public virtual bool Check()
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
			return null;
		}
	}

	public bool IsBlockable { get { return false; } }
	public bool IsInterceptable { get { return false; } }
}
