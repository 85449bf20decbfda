/*
 * Applies effects once per Effect.Interval, starting one interval after construction. It catches
 * up on several ticks within a single long update. Example: interval 1 and 2.5 seconds elapsed
 * give two applications. Effect.Ticks of 0 or less means unlimited ticks.
 */
using UnityEngine;

public class CombatBuffTicking : CombatBuff
{
	private float m_time;
	private int m_ticks = 0;

	public CombatBuffTicking(CombatEffectBuff a_effect, Controller a_targetController) : base(a_effect, a_targetController)
	{
		m_time = Time.time;
	}

	protected new CombatEffectBuffTicking Effect
	{
		get { return base.Effect as CombatEffectBuffTicking; }
	}

	protected override void OnUpdate()
	{
		while (Time.time - m_time > Effect.Interval)
		{
			ApplyEffects();
			m_time += Effect.Interval;
			++m_ticks;

			if (Effect.Ticks > 0f && m_ticks >= Effect.Ticks)
			{
				Deactivate();
				break;
			}
		}
	}
}
