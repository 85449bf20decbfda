/*
 * Configures a non-combatant buff with an optional duration, and creates a CombatBuffNonCombatant
 * for the target controller.
 */
using Domain.Model;
using Domain.Model.Data;
using UnityEngine;

public class CombatEffectBuffNonCombatant : CombatEffectBuff
{
    [SerializeField]
    private float m_duration;

    public float Duration
    {
        get
        {
            return m_duration;
        }
    }

    #region implemented abstract members of CombatEffectBuff
    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffNonCombatant(this, a_targetController);
    }
    #endregion

    public override string ToString()
    {
        // A positive duration such as 3 reads "For 3s or until involved in combat". Otherwise only
        // the combat condition is described.
        if (m_duration > 0.0f)
        {
            return "For " + m_duration + "s or until involved in combat : " +
                base.ToString();
        }

        return "Until involved in combat : " + base.ToString();
    }
}
