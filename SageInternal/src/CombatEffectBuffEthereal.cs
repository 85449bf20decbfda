/*
 * Configures an ethereal buff with an optional duration, and creates a CombatBuffEthereal for the
 * target controller.
 */
using Domain.Model;
using Domain.Model.Data;
using UnityEngine;

public class CombatEffectBuffEthereal : CombatEffectBuff
{
    [SerializeField]
    private float m_duration;

    public float Duration
    {
        get
        {
            return this.m_duration;
        }
    }

    #region implemented abstract members of CombatEffectBuff
    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffEthereal(this, a_targetController);
    }
    #endregion

    public override string ToString()
    {
        // Only a positive duration adds a time limit to the text. Zero or a negative value reads
        // as lasting until the next attack alone.
        if (m_duration > 0.0f)
        {
            return "Ethereal for " + m_duration + "s or until the next attack : " +
                base.ToString();
        }

        return "Ethereal until the next attack : " + base.ToString();
    }
}
