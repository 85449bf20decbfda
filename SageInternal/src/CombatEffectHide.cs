/*
 * Hides the target by deactivating its GameObject on apply and reactivates it on revert. It is a
 * plain on/off switch, not a count.
 */
using UnityEngine;

public class CombatEffectHide : CombatEffect
{
	protected override void Apply(ApplyContext a_context)
	{
		Targetable target = a_context.Target.Targetable;
		if (target != null)
			target.gameObject.SetActive(false);
	}

	protected override void Revert(RevertContext a_context)
	{
		Targetable target = a_context.Target.Targetable;
		if (target != null)
			target.gameObject.SetActive(true);
	}

	public override string ToString()
	{
		return "Hides the target";
	}
}
