/*
 * Configures a buff with no settings of its own. It creates a CombatBuffSolo for the target
 * controller and is described as "While solo".
 */
using Domain.Model;
using Domain.Model.Data;
using UnityEngine;

public class CombatEffectBuffSolo : CombatEffectBuff
{
    #region implemented abstract members of CombatEffectBuff
    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffSolo(this, a_targetController);
    }
    #endregion

    public override string ToString()
    {
        return "While solo : " + base.ToString();
    }
}
