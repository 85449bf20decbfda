/*
 * An ogre ability that fires when health is low and the cooldown has passed. It plays an intro
 * animation, holds a loop for a set time, then applies its combat effects as the end animation
 * starts. Begin records the target and cooldown and hooks animation exits and events. The intro's
 * exit schedules AnimationLoopEnd by name, and the end animation's exit calls Complete, which
 * unhooks everything, cancels any pending invoke and resets the model colour. Hit events from the
 * loop state play a hit effect on the stored target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActionFeastOgre : Action, IActionCondition, IActionTarget, ICombatEffectContainer
{
	[SerializeField]
	private float m_healthRatio = 0.6f;

	[SerializeField]
	private float m_cooldown = 20.0f; // Seconds.

	[SerializeField]
	private string m_animation = "Ability";

	[SerializeField]
	private string m_animationLoop = "Ability_Loop";

	[SerializeField]
	private string m_animationLoopEnd = "Ability_End";

	[SerializeField]
	private float m_animationLoopDuration = 2.0f; // Seconds.

	[SerializeField]
	private Transform m_effects = null;

	[SerializeField]
	private string m_hitEffect = "hit";

	private Targetable m_target = null;
	private float m_nextAvailableTime = 0.0f;

	CombatCategory ICombatEffectContainer.Category { get { return CombatCategory.Ability; } }
	CombatStage ICombatEffectContainer.Stage { get { return CombatStage.Execution; } }

	AIController Controller { get { return Actor.GetComponent<AIController>(); } }

	Targetable Targetable { get { return Actor.GetComponent<Targetable>(); } }

	Destroyable Destroyable { get { return Actor.GetComponent<Destroyable>(); } }

	SageController Animator { get { return Controller.Animator; } }

	bool IsCoolingDown { get { return m_nextAvailableTime > Time.time; } }

	/// <summary>
	/// Scales the base cooldown by the controller's multiplier: 20 seconds at a multiplier of 1.5
	/// gives 30.
	/// </summary>
	float Cooldown { get { return m_cooldown * (float)Controller.CooldownMultiplier; } }

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}

		m_target = this.Controller.Target;

		// The cooldown starts at Begin, not at completion.
		m_nextAvailableTime = Time.time + Cooldown;

		var animator = Animator;
		animator.SendMessage("Trigger", m_animation);
		animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);
		animator.SetStateExitedDelegate("Default", m_animationLoopEnd, OnAnimationLoopEndExit);

		var animatorEvents = AnimatorEvents.Get(animator);
		animatorEvents.OnAnimationEvent += OnAnimationEvent;

		// Tints the model cyan for the length of the ability; Complete sets it to blue.
		Controller.Model.GetComponentInChildren<SkinnedMeshRenderer>().material.color = Color.cyan;
		
		return true;
	}

	public override void Complete()
	{
		var animator = Animator;
		animator.SetStateExitedDelegate("Default", m_animation, null);
		animator.SetStateExitedDelegate("Default", m_animationLoopEnd, null);

		var animatorEvents = AnimatorEvents.Get(animator);
		animatorEvents.OnAnimationEvent -= OnAnimationEvent;

		// Stops an AnimationLoopEnd that is still pending when the action ends early.
		CancelInvoke();

		Controller.Model.GetComponentInChildren<SkinnedMeshRenderer>().material.color = Color.blue;

		base.Complete();
	}
	
    private void AnimationLoopEnd()
    {
		// The combat target is the actor's own Targetable, not m_target.
		CombatEffect.Apply(this, new CombatTarget(Targetable), Actor.transform);

		var animator = Animator;
		animator.SendMessage("Trigger", m_animationLoopEnd);
	}

	void OnAnimationExit()
	{
		// Invoke finds AnimationLoopEnd by its name string, so renaming that method breaks the
		// loop end.
		Invoke("AnimationLoopEnd", m_animationLoopDuration);
	}

	void OnAnimationLoopEndExit()
	{
		Complete();
	}

	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		if (!a_animatorEvents.IsEventFromState(m_animationLoop, a_animationEvent))
		{
			return;
		}

		switch (a_animationEvent.stringParameter)
		{
			case "hit":
				{
					OnHit();
					break;
				}
		}
	}

	private void OnHit()
	{
		Model hitModel = ModelUtils.GetModel(m_target);
		EffectSet hitEffectSet = EffectUtils.GetEffectSet(m_target);
		if (hitModel != null && hitEffectSet != null)
		{
			hitEffectSet.Trigger(m_hitEffect, hitModel);
		}
	}

	public bool Check()
	{
		if (IsCoolingDown)
		{
			return false;
		}

		// With a ratio of 0.6, health at 60% or more blocks the ability and 59% allows it.
		if (Destroyable.HealthRatio >= m_healthRatio)
		{
			return false;
		}
		
		return true;
	}

	public Targetable Target { get { return m_target; } }

	public Targetable Source { get { return Targetable; } }

	public Model Model { get { return Controller.Model; } }

	public EffectSet EffectSet { get { return Controller.EffectSet; } }

	/// <summary>
	/// Effects are the CombatEffect children of m_effects, or of this object's transform when none
	/// is set.
	/// </summary>
	public IEnumerable<CombatEffect> CombatEffects { get { return ObjectUtils.GetChildren<CombatEffect>((m_effects != null) ? m_effects : transform); } }

	public CombatSourceInfo CombatSourceInfo { get { return null; } }

	public bool IsBlockable { get { return false; } }

	public bool IsInterceptable { get { return false; } }
 }
