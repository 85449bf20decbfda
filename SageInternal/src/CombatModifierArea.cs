using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Amount grows with the active proxy areas that use the configured effect, counted either as areas
/// or as the targets inside them.
/// </summary>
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
		int num = 0;
		List<CombatProxyArea> allAreas = CombatProxyArea.AllAreas;
		for (int i = 0; i < allAreas.Count; i++)
		{
			CombatProxyArea combatProxyArea = allAreas[i];
			// The implicit bool check also skips destroyed Unity objects still held in the list.
			if (combatProxyArea && combatProxyArea.Effect == this.m_proxyEffect)
			{
				CombatModifierArea.Count count = this.m_count;
				if (count != CombatModifierArea.Count.Instances)
				{
					if (count != CombatModifierArea.Count.Targets)
					{
						throw new NotSupportedException();
					}
					num += combatProxyArea.NumberOfTargets;
				}
				else
				{
					num++;
				}
			}
		}
		// A bound of 0 or less disables that bound, so negatives cannot serve as limits.
		if (this.m_min > 0)
		{
			num = Mathf.Max(this.m_min, num);
		}
		if (this.m_max > 0)
		{
			num = Mathf.Min(this.m_max, num);
		}
		// Example: m_value 0.1 and three matching areas give 0.3.
		return this.m_value * num;
	}
}
