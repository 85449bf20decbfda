/*
 * Increments a player target's DisableWeaponAbility counter on apply and decrements it on revert.
 * Non-player targets and a missing Targetable are skipped.
 */
using UnityEngine;

public class CombatEffectDisableWeaponAbility : CombatEffect
{
    #region Protected methods

    protected override void Apply(ApplyContext a_context)
    {
		if (a_context.Target.Targetable != null)
		{
        	PlayerController controller = a_context.Target.Targetable.GetComponent<PlayerController>();

			if (controller != null)
			{
				controller.DisableWeaponAbility += 1;
			}
		}
    }

    protected override void Revert(RevertContext a_context)
    {
		if (a_context.Target.Targetable != null)
		{
	    	PlayerController controller = a_context.Target.Targetable.GetComponent<PlayerController>();
		
			if (controller != null)
			{
				// Each revert undoes exactly one apply, so the count returns to its earlier value
				// only after every application is reverted.
				controller.DisableWeaponAbility -= 1;
			}
		}
    }

    #endregion

    #region Combat effect interface

    public override string ToString()
    {
        return "Disables the target's weapon ability";
    }

    #endregion
}
