/*
 * Configures a mage buff with a serialized interval, and creates a CombatBuffMage for the target
 * controller.
 */
using Domain.Model;
using Domain.Model.Data;
using UnityEngine;

public class CombatEffectBuffMage : CombatEffectBuff
{
    /// <summary>
    /// The field initializer gives new components an interval of 5 until the inspector overrides
    /// it.
    /// </summary>
    [SerializeField]
    private float m_interval = 5.0f;

    public float Interval
    {
        get
        {
            return this.m_interval;
        }
    }

    #region implemented abstract members of CombatEffectBuff
    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffMage(this, a_targetController);
    }
    #endregion

    public override string ToString()
    {
        return "Mage : " + base.ToString();
    }
}
