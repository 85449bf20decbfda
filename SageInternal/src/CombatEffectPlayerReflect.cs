/*
 * Raises the player's combat Reflect count on apply and lowers it on revert, acting only on
 * targets with a PlayerController.
 */
using UnityEngine;

public class CombatEffectPlayerReflect : CombatEffect
{
	protected override void Apply(ApplyContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			PlayerController playerController = a_context.Target.Targetable.GetComponent<PlayerController>();
			// This is a count, not a flag, so two overlapping effects add 2 and both must be
			// reverted before the value is back where it started.
			if (playerController != null)
				++playerController.Combat.Reflect;
		}
	}

	protected override void Revert(RevertContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			PlayerController playerController = a_context.Target.Targetable.GetComponent<PlayerController>();
			if (playerController != null)
				--playerController.Combat.Reflect;
		}
	}

	public override string ToString()
	{
		return "Enables the player's ability to reflect";
	}
}
