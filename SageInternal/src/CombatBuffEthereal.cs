/*
 * Makes the target untargetable by disabling its Targetable component while active, and restores
 * it on deactivation. The buff ends when m_duration seconds pass since construction, or as soon as
 * the target controller raises OnHit. A duration of 0 removes the time limit.
 */
using UnityEngine;

public class CombatBuffEthereal : CombatBuff
{
	private float m_time;
	private float m_duration;

	public CombatBuffEthereal(CombatEffectBuffEthereal a_effect, Controller a_targetController) : base(a_effect, a_targetController)
	{
		m_time = Time.time;

		m_duration = a_effect.Duration;
	}

	protected new CombatEffectBuffEthereal Effect
	{
		get { return base.Effect as CombatEffectBuffEthereal; }
	}

	protected override void OnActivate()
	{
		TargetController.OnHit += OnHit;

		Targetable targetable = TargetController.GetComponent<Targetable>();
		if (targetable != null)
		{
			targetable.enabled = false;
		}

		ApplyEffects();
	}

	protected override void OnDeactivate()
	{
		TargetController.OnHit -= OnHit;

		Targetable targetable = TargetController.GetComponent<Targetable>();
		if (targetable != null)
		{
			targetable.enabled = true;
		}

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

	/// <summary>
	/// Deactivation unsubscribes this handler and re-enables the Targetable.
	/// </summary>
	private void OnHit(ICombatEffectContainer a_container, Targetable a_target, bool a_blocked, bool a_blockBreaker)
	{
		Deactivate();
	}
}
