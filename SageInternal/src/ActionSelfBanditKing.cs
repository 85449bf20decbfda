/*
 * Narrows the inherited ability so that, off cooldown, it is usable only when a Targetable of the
 * actor's team within m_range has a health ratio below m_healthThreshold.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionSelfBanditKing : ActionSelfAI
{
	[SerializeField] private float m_range = 8.0f;
	[SerializeField] private float m_healthThreshold = 0.75f;

	public override bool Check()
	{
		if (!base.Check())
		{
			return false;
		}

		Targetable targetable = this.Targetable;

		List<Targetable> targets = targetable.EnumerateWithinRadius(m_range, targetable.Team);

		// Returns at the first match; targets without a Destroyable are skipped, and an empty list
		// gives false.
		foreach (Targetable target in targets)
		{
			Destroyable destroyable = target.Destroyable;

			if (destroyable != null)
			{
				if (destroyable.HealthRatio < m_healthThreshold)
				{
					return true;
				}
			}
		}

		return false;
	}
}
