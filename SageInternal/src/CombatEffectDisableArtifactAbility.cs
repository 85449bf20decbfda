/*
 * Increments a player target's DisableArtifactAbility counter on apply and decrements it on
 * revert. Because it is a counter, two overlapping applications need two reverts before it returns
 * to its earlier value. Non-player targets are skipped.
 */
using UnityEngine;

public class CombatEffectDisableArtifactAbility : CombatEffect
{
    #region Protected methods

    protected override void Apply(ApplyContext a_context)
    {
        if (a_context.Target.Targetable != null)
        {
            PlayerController controller = a_context.Target.Targetable.GetComponent<PlayerController>();

            if (controller != null)
            {
                controller.DisableArtifactAbility += 1;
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
                controller.DisableArtifactAbility -= 1;
            }
        }
    }

    #endregion

    #region Combat effect interface

    public override string ToString()
    {
        return "Disables the target's artifact ability";
    }

    #endregion
}
