/*
 * Applies effects for m_duration seconds from construction, or until the target controller raises
 * either OnHit or OnHitBy, whichever happens first. A duration of 0 means only a hit ends it. Both
 * handlers are removed in OnDeactivate.
 */
using UnityEngine;

public class CombatBuffNonCombatant : CombatBuff
{
	private float m_time;
	private float m_duration;

	public CombatBuffNonCombatant(CombatEffectBuffNonCombatant a_effect, Controller a_targetController) : base(a_effect, a_targetController)
	{
		m_time = Time.time;

		m_duration = a_effect.Duration;
	}

	protected new CombatEffectBuffNonCombatant Effect
	{
		get { return base.Effect as CombatEffectBuffNonCombatant; }
	}

	protected override void OnActivate()
	{
		TargetController.OnHit += OnHit;
		TargetController.OnHitBy += OnHitBy;

		ApplyEffects();
	}

	protected override void OnDeactivate()
	{
		TargetController.OnHit -= OnHit;
		TargetController.OnHitBy -= OnHitBy;

		RevertEffects();
	}

	protected override void OnUpdate()
	{
		float time = Time.time - m_time;

		if (m_duration > 0f && time > m_duration)
		{
			Deactivate();
		}
	}

	private void OnHit(ICombatEffectContainer a_container, Targetable a_target, bool a_blocked, bool a_blockBreaker)
	{
		Deactivate();
	}

	private void OnHitBy(ICombatEffectContainer a_container, Targetable a_target, bool a_blocked, bool a_blockBreaker)
	{
		Deactivate();
	}
}
