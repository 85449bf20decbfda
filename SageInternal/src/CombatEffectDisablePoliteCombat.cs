/*
 * Adds one to an AI target's DisablePoliteCombat counter on apply and subtracts one on revert.
 * Only targets with an AIController are affected, and each overlapping application needs a
 * matching revert to bring the counter back.
 */
using UnityEngine;

public class CombatEffectDisablePoliteCombat : CombatEffect
{
    #region Protected methods

    protected override void Apply(ApplyContext a_context)
    {
        if (a_context.Target.Targetable != null)
        {
            AIController controller = a_context.Target.Targetable.GetComponent<AIController>();

            if (controller != null)
            {
                controller.DisablePoliteCombat += 1;
            }
        }
    }

    protected override void Revert(RevertContext a_context)
    {
        if (a_context.Target.Targetable != null)
        {
            AIController controller = a_context.Target.Targetable.GetComponent<AIController>();

            if (controller != null)
            {
                controller.DisablePoliteCombat -= 1;
            }
        }
    }

    #endregion

    #region Combat effect interface

    public override string ToString()
    {
        return "Disables the target's desire to wait its turn in combat";
    }

    #endregion
}
