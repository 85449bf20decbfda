/*
 * Configures a ticking buff. CreateBuff hands this effect and the target's Controller to a new
 * CombatBuffTicking, and the interval and tick count are exposed read-only.
 */
using UnityEngine;

public class CombatEffectBuffTicking : CombatEffectBuff
{
    #region Properties

    public float Interval
    {
        get
        {
            return m_interval;
        }
    }

    public float Ticks
    {
        get
        {
            return m_ticks;
        }
    }

    #endregion

    #region Protected methods

    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffTicking(this, a_targetController);
    }

    #endregion

    #region Combat effect interface

    /// <summary>
    /// With interval 1 and 3 ticks this reads "Every 1s (x3) : " followed by the base buff
    /// description.
    /// </summary>
    public override string ToString()
    {
        return "Every " + m_interval + "s (x" + Ticks + ") : " + base.ToString();
    }

    #endregion

    #region Member variables

    [SerializeField]
    private int m_ticks = 0;

    [SerializeField]
    private float m_interval = 1.0f;

    #endregion
}
