/*
 * Posts a configured combat event string to the target's Controller along with the container that
 * caused it. Targets without a Controller are skipped, and Revert is not overridden.
 */
using UnityEngine;

public class CombatEffectEvent : CombatEffect
{
    #region Protected methods

    protected override void Apply(ApplyContext a_context)
    {
        if (a_context.Target.Targetable != null)
        {
            Controller controller = a_context.Target.Targetable.GetComponent<Controller>();

            if (controller != null)
            {
                controller.PostCombatEvent(Container, m_event);
            }
        }
    }

    #endregion

    #region Combat effect interface

    public override string ToString()
    {
        return "Sends a combat event to the target";
    }

    #endregion

    #region Member variables

    [SerializeField]
    private string m_event = null;

    #endregion
}
