/*
 * Removes instances of the configured buff from the target's Controller on apply. Revert is not
 * overridden, so undoing this effect restores nothing.
 */
using UnityEngine;

public class CombatEffectClearBuff : CombatEffect
{
    #region Protected methods

    protected override void Apply(ApplyContext a_context)
    {
        if (a_context.Target.Targetable != null)
        {
            Controller controller = a_context.Target.Targetable.GetComponent<Controller>();

            if (controller != null)
            {
                controller.ClearBuff(m_buffEffect);
            }
        }
    }

    #endregion

    #region Combat effect interface

    public override string ToString()
    {
        return "Clears all instances of a buff from the target";
    }

    #endregion

    #region Member variables

    [SerializeField]
    private CombatEffectBuff m_buffEffect = null;

    #endregion
}
