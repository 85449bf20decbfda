/*
 * Exposes the minimum health of a target's Destroyable as a modifiable stat, or null when the
 * target has no Destroyable.
 */
using UnityEngine;

public class CombatEffectStatMinHealth : CombatEffectStat
{
	protected override string Name
	{
		get { return "Minimum Health"; }
	}

	protected override ModifiableFloat Get(Targetable a_target)
	{
		Destroyable l_destroyable = a_target.GetComponent<Destroyable>();
		if (l_destroyable != null)
		{
			return l_destroyable.MinHealth;
		}

		return null;
	}
}
