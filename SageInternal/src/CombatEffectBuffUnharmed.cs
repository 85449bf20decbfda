/*
 * Configures a buff created as a CombatBuffUnharmed from this effect and the target's Controller.
 * It has no settings of its own.
 */
using UnityEngine;

public class CombatEffectBuffUnharmed : CombatEffectBuff
{
    #region Protected methods

    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffUnharmed(this, a_targetController);
    }

    #endregion

    #region Combat effect interface

    public override string ToString()
    {
        return "Until harmed : " + base.ToString();
    }

    #endregion
}
