/*
 * Returns m_value times the buff count that the chosen entity's Controller reports for
 * m_buffEffect, clamped by positive m_min and m_max; a null entity or one without a Controller
 * gives 0.
 */
using UnityEngine;

public class CombatModifierBuff : CombatModifier
{
	[SerializeField]
	private CombatEffectBuff m_buffEffect;

	[SerializeField]
	private float m_value;

	[SerializeField]
	private int m_min;

	[SerializeField]
	private int m_max;

	protected override float GetValue(Targetable a_targetable)
	{
		if (a_targetable != null)
		{
			Controller component = a_targetable.GetComponent<Controller>();
			if (component != null)
			{
				int buffCount = component.GetBuffCount(this.m_buffEffect);
				// m_min raises even a zero count, so with m_min 1 an unbuffed Controller still
				// yields m_value.
				if (this.m_min > 0)
				{
					buffCount = Mathf.Max(this.m_min, buffCount);
				}
				if (this.m_max > 0)
				{
					buffCount = Mathf.Min(this.m_max, buffCount);
				}
				return this.m_value * buffCount;
			}
		}
		return 0f;
	}
}
