/*
 * Calls Confuse on the target's Controller with a serialized duration, 2 seconds by default.
 * Revert is not overridden, so undoing this effect does nothing here.
 */
using UnityEngine;

public class CombatEffectConfuse : CombatEffect
{
    #region Protected methods

    protected override void Apply(ApplyContext a_context)
    {
        if (a_context.Target.Targetable != null)
        {
            Controller controller = a_context.Target.Targetable.GetComponent<Controller>();

            if (controller != null)
            {
                controller.Confuse(m_duration);
            }
        }
    }

    #endregion

    #region Combat effect interface

    public override string ToString()
    {
        return "Confuses the target";
    }

    #endregion

    #region Member variables

    [SerializeField]
    private float m_duration = 2.0f;

    #endregion
}
