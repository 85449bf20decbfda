/*
 * Returns m_value times a count over proxy areas whose Effect is m_proxyEffect, counting either
 * the areas or the sum of their targets, then clamped by m_min and m_max, each active only above
 * zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CombatModifierArea : CombatModifier
{
	public enum Count
	{
		Instances,
		Targets
	}

	[SerializeField]
	private CombatEffectProxy m_proxyEffect;

	[SerializeField]
	private float m_value;

	[SerializeField]
	private int m_min;

	[SerializeField]
	private int m_max;

	[SerializeField]
	private CombatModifierArea.Count m_count;

	protected override float GetValue(Targetable a_targetable)
	{
		int total = 0;
		List<CombatProxyArea> allAreas = CombatProxyArea.AllAreas;
		for (int i = 0; i < allAreas.Count; i++)
		{
			CombatProxyArea combatProxyArea = allAreas[i];
			// The bool check skips null or destroyed entries.
			if (combatProxyArea && combatProxyArea.Effect == this.m_proxyEffect)
			{
				if (this.m_count != CombatModifierArea.Count.Instances)
				{
					if (this.m_count != CombatModifierArea.Count.Targets)
					{
						throw new NotSupportedException();
					}
					total += combatProxyArea.NumberOfTargets;
				}
				else
				{
					total++;
				}
			}
		}
		if (this.m_min > 0)
		{
			total = Mathf.Max(this.m_min, total);
		}
		if (this.m_max > 0)
		{
			total = Mathf.Min(this.m_max, total);
		}
		// Example: three matching areas counted as instances, m_max 2 and m_value 5 give 5 * 2 =
		// 10.
		return this.m_value * total;
	}
}
