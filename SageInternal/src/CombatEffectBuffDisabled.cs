/*
 * Configures a buff that carries a serialized DisabledState. It is created as a CombatBuffDisabled
 * for the target controller and described with a "While disabled" prefix.
 */
using Domain.Model;
using Domain.Model.Data;
using UnityEngine;

public class CombatEffectBuffDisabled : CombatEffectBuff
{
    [SerializeField]
    private DisabledState m_state;

    public DisabledState State
    {
        get
        {
            return this.m_state;
        }
    }

    #region implemented abstract members of CombatEffectBuff
    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffDisabled(this, a_targetController);
    }
    #endregion

    public override string ToString()
    {
        return "While disabled : " + base.ToString();
    }
}
