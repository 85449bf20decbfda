/*
 * Performs the reaper's finger attack. Check refuses while the cooldown runs. Begin captures the
 * controller's current target, starts the cooldown and plays the animation, and a "hit" animation
 * event from that state applies the child combat effects to that target. The state's exit
 * completes the action, which removes the delegate and event subscription set in Begin. The attack
 * counts as a ranged effect with a secondary combat source and can be neither blocked nor
 * intercepted.
 */
using UnityEngine;
using System.Collections;

public class ActionReaperFinger : Action, IActionCondition, IActionTarget, ICombatEffectContainer
{
	#region Fields

	[SerializeField]
	private string m_animation = "Finger";
	[SerializeField]
	private Transform m_effects = null;
	[SerializeField]
	private float m_cooldown;

	private Targetable m_target;
	/// <summary>
	/// Time at which Check passes again: the time of Begin plus m_cooldown scaled by the
	/// controller's CooldownMultiplier, so 6 seconds times 0.5 gives 3.
	/// </summary>
	private float m_nextAvailableTime;

	#endregion

	#region Overrides to Action

	public bool Check()
	{
		if (this.IsCoolingDown)
		{
			return false;
		}
		return true;
	}

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}
		// The target is fixed here; later changes to the controller's target don't redirect this
		// attack.
		m_target = this.Controller.Target;
		m_nextAvailableTime = Time.time + this.Cooldown;

		SageController animator = this.Animator;
		if (animator != null)
		{
			animator.SendMessage("Trigger", m_animation);
			animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);
			animator.SetFloat("AttackSpeed", this.Controller.CalculateAttackSpeed());

			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
			animatorEvents.OnAnimationEvent += OnAnimationEvent;
		}
		return true;
	}

	public override bool Process()
	{
		if (!base.Process())
		{
			return false;
		}
		// Refreshed each frame so that changes to the controller's attack speed affect the
		// animation mid-swing.
		this.Animator.SetFloat("AttackSpeed", this.Controller.CalculateAttackSpeed());
		return true;
	}

	public override void Complete()
	{
		SageController animator = this.Animator;
		if (animator != null)
		{
			animator.SetStateExitedDelegate("Default", m_animation, null);

			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
			animatorEvents.OnAnimationEvent -= OnAnimationEvent;
		}

		base.Complete();
	}

	#endregion

	#region ICombatEffectContainer

	CombatCategory ICombatEffectContainer.Category
	{
		get { return CombatCategory.Ranged; }
	}

	CombatStage ICombatEffectContainer.Stage
	{
		get { return CombatStage.Default; }
	}

	public Targetable Target
	{
		get { return m_target; }
	}

	public Targetable Source
	{
		get { return this.Targetable; }
	}

	public Model Model
	{
		get { return this.Controller.Model; }
	}

	public EffectSet EffectSet
	{
		get { return this.Controller.EffectSet; }
	}

	#endregion

	#region ICombatAISource

	public System.Collections.Generic.IEnumerable<CombatEffect> CombatEffects
	{
		// Uses the CombatEffect children of m_effects, or of this object when none is assigned.
		get { return ObjectUtils.GetChildren<CombatEffect>(m_effects != null ? m_effects : this.transform); }
	}

	public CombatSourceInfo CombatSourceInfo
	{
		get { return CombatUtils.GetCombatSourceInfo(this.Source, CombatSource.Secondary); }
	}

	public bool IsBlockable
	{
		get { return false; }
	}

	public bool IsInterceptable
	{
		get { return false; }
	}

	#endregion

	#region Private

	private ReaperController Controller
	{
		get { return this.Actor.GetComponent<ReaperController>(); }
	}

	private SageController Animator
	{
		get { return this.Controller.Animator; }
	}

	private Targetable Targetable
	{
		get { return this.Actor.GetComponent<Targetable>(); }
	}

	private bool IsCoolingDown
	{
		get { return m_nextAvailableTime > Time.time; }
	}

	private float Cooldown
	{
		get { return m_cooldown * (float)this.Controller.CooldownMultiplier; }
	}

	private void OnAnimationExit()
	{
		this.Complete();
	}

	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		// Ignores animation events raised by other states.
		if (!a_animatorEvents.IsEventFromState(m_animation, a_animationEvent))
		{
			return;
		}

		switch(a_animationEvent.stringParameter)
		{
			case "hit":
			{
				this.OnHit();
				break;
			}
		}
	}

	private void OnHit()
	{
		CombatEffect.Apply(this, new CombatTarget(m_target), this.Actor.transform);
	}

	#endregion
}
