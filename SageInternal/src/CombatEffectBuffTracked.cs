/*
 * Configures a buff created as a CombatBuffTracked from this effect and the target's Controller,
 * and exposes a referenced CombatEffectTrack and a float threshold through read-only properties.
 */
using UnityEngine;

public class CombatEffectBuffTracked : CombatEffectBuff
{
    #region Properties

    public CombatEffectTrack TrackEffect
    {
        get
        {
            return m_effect;
        }
    }

    public float Value
    {
        get
        {
            return m_value;
        }
    }

    #endregion

    #region Protected methods

    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffTracked(this, a_targetController);
    }

    #endregion

    #region Combat effect interface

    public override string ToString()
    {
        return "While tracked value is below value : " + base.ToString();
    }

    #endregion

    #region Member variables

    [SerializeField]
    private CombatEffectTrack m_effect = null;

    [SerializeField]
    private float m_value = 0.0f;

    #endregion
}
