/*
 * Applies effects until m_duration seconds pass from construction, or until the target controller
 * raises OnHit. A duration of 0 leaves only the hit as an end condition.
 */
using UnityEngine;

public class CombatBuffPacifist : CombatBuff
{
	private float m_time;
	private float m_duration;

	public CombatBuffPacifist(CombatEffectBuffPacifist a_effect, Controller a_targetController) : base(a_effect, a_targetController)
	{
		m_time = Time.time;

		m_duration = a_effect.Duration;
	}

	protected new CombatEffectBuffPacifist Effect
	{
		get { return base.Effect as CombatEffectBuffPacifist; }
	}

	protected override void OnActivate()
	{
		TargetController.OnHit += OnHit;

		ApplyEffects();
	}

	protected override void OnDeactivate()
	{
		TargetController.OnHit -= OnHit;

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
}
