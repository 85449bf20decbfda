/*
 * Raises the target Destroyable's Invulnerable count on apply and lowers it on revert. Because it
 * is a count, each of several overlapping effects needs its own revert before the value returns to
 * what it was.
 */
using UnityEngine;

public class CombatEffectInvulnerable : CombatEffect
{
	protected override void Apply(ApplyContext a_context)
	{
		Targetable target = a_context.Target.Targetable;
		if (target != null)
		{
			Destroyable destroyable = target.GetComponent<Destroyable>();
			if (destroyable != null)
				++destroyable.Invulnerable;
		}
	}

	protected override void Revert(RevertContext a_context)
	{
		Targetable target = a_context.Target.Targetable;
		if (target != null)
		{
			Destroyable destroyable = target.GetComponent<Destroyable>();
			if (destroyable != null)
				--destroyable.Invulnerable;
		}
	}

	public override string ToString()
	{
		return "Destroys the target";
	}
}
