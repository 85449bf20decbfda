/*
 * Adds one to the target Controller's DisableBlock counter on apply and subtracts one on revert.
 * This works on any target with a Controller, and overlapping applications each need their own
 * revert.
 */
using UnityEngine;

public class CombatEffectDisableBlock : CombatEffect
{
    #region Protected methods

    protected override void Apply(ApplyContext a_context)
    {
        if (a_context.Target.Targetable != null)
        {
            Controller controller = a_context.Target.Targetable.GetComponent<Controller>();

            if (controller != null)
            {
                controller.DisableBlock += 1;
            }
        }
    }

    protected override void Revert(RevertContext a_context)
    {
        if (a_context.Target.Targetable != null)
        {
            Controller controller = a_context.Target.Targetable.GetComponent<Controller>();
            
            if (controller != null)
            {
                controller.DisableBlock -= 1;
            }
        }
    }

    #endregion

    #region Combat effect interface

    public override string ToString()
    {
        return "Disables the target's ability to block";
    }

    #endregion
}
