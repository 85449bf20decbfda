/*
 * Moves the static CombatEffectReanimate.DisableReanimate counter up on apply and down on revert.
 * It ignores the target, so it acts globally rather than on one entity.
 */
using UnityEngine;

public class CombatEffectDisableReanimate : CombatEffect
{
    #region Protected methods

    protected override void Apply(ApplyContext a_context)
    {
        ++CombatEffectReanimate.DisableReanimate;
    }

    protected override void Revert(RevertContext a_context)
    {
        --CombatEffectReanimate.DisableReanimate;
    }

    #endregion

    #region Combat effect interface

    public override string ToString()
    {
        return "Disables reanimation";
    }

    #endregion
}
