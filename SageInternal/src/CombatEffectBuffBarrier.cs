/*
 * Configures a barrier buff from a serialized amount and duration. CreateBuff wraps this effect
 * and the target controller in a CombatBuffBarrier, and ToString describes the setup.
 */
using Domain.Model;
using Domain.Model.Data;
using UnityEngine;

public class CombatEffectBuffBarrier : CombatEffectBuff
{
    [SerializeField]
    private float m_amount;
    [SerializeField]
    private float m_duration;

    public float Amount
    {
        get
        {
            return this.m_amount;
        }
    }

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
        return new CombatBuffBarrier(this, a_targetController);
    }
    #endregion

    public override string ToString()
    {
        // A duration of zero or less drops the time clause, so amount 20 with duration 0 reads
        // "Block 20 damage : " followed by the child effects.
        if (m_duration > 0.0f)
        {
            return "Block " + m_amount + " damage for " + m_duration + "s : " + base.ToString();
        }

        return "Block " + m_amount + " damage : " + base.ToString();
    }
}
