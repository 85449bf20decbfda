/*
 * Raises the target AIController's ForceUnblockable count on apply and lowers it on revert.
 * Because it is a count, overlapping effects stack, and each Apply needs its own matching Revert
 * to restore the earlier value.
 */
using UnityEngine;

public class CombatEffectForceUnblockable : CombatEffect
{
	protected override void Apply(ApplyContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			AIController controller = a_context.Target.Targetable.GetComponent<AIController>();
			if (controller != null)
				++controller.ForceUnblockable;
		}
	}

	protected override void Revert(RevertContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			AIController controller = a_context.Target.Targetable.GetComponent<AIController>();
			if (controller != null)
				--controller.ForceUnblockable;
		}
	}

	public override string ToString()
	{
		return "Forces the target's attacks to be unblockable";
	}
}
