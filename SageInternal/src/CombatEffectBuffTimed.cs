/*
 * Configures a timed buff, created as a CombatBuffTimed. Its length comes from the serialized
 * duration after an optional per-target modifier.
 */
using UnityEngine;

public class CombatEffectBuffTimed : CombatEffectBuff
{
    #region Delegate member types

    public delegate void ModifyDurationDelegate(Targetable a_target, ref float a_duration);

    #endregion

    #region Properties

    public ModifyDurationDelegate ModifyDuration
    {
        get
        {
            return m_modifyDuration;
        }

        set
        {
            m_modifyDuration = value;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Starts from m_duration and lets ModifyDuration rewrite it by ref. With 5 seconds and a
    /// handler that doubles it, the result is 10. Without a handler the raw value is returned.
    /// </summary>
    public float GetDuration(Targetable a_target)
    {
        float result = m_duration;

        if (m_modifyDuration != null)
        {
            m_modifyDuration(a_target, ref result);
        }

        return result;
    }

    #endregion

    #region Protected methods

    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffTimed(this, a_targetController);
    }

    #endregion

    #region Combat effect interface

    public override string ToString()
    {
        return "For " + m_duration + "s : " + base.ToString();
    }

    #endregion

    #region Member variables

    [SerializeField]
    private float m_duration = 0.0f;

    private ModifyDurationDelegate m_modifyDuration = null;

    #endregion
}
