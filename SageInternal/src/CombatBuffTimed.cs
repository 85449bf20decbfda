/*
 * Applies effects on activation and reverts them once the duration passes. The duration is fixed
 * at construction by asking the effect for it for this target. A duration of 0 never expires.
 */
using UnityEngine;

public class CombatBuffTimed : CombatBuff
{
	private float m_time;
	private float m_duration;

	public CombatBuffTimed(CombatEffectBuffTimed a_effect, Controller a_targetController) : base(a_effect, a_targetController)
	{
		m_time = Time.time;

		m_duration = a_effect.GetDuration(a_targetController.GetComponent<Targetable>());
	}

	protected new CombatEffectBuffTimed Effect
	{
		get { return base.Effect as CombatEffectBuffTimed; }
	}

	protected override void OnActivate()
	{
		ApplyEffects();
	}

	protected override void OnDeactivate()
	{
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
}
