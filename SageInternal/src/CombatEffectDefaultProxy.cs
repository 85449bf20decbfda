/*
 * Pushes a configured CombatProxy onto an AI target's default proxy overrides on apply and removes
 * that same proxy on revert. Targets without an AIController are skipped.
 */
using UnityEngine;

public class CombatEffectDefaultProxy : CombatEffect
{
    #region Protected methods

    protected override void Apply(ApplyContext a_context)
    {
        if (a_context.Target.Targetable != null)
        {
            AIController controller = a_context.Target.Targetable.GetComponent<AIController>();

            if (controller != null)
            {
                controller.AddDefaultProxyOverride(m_proxy);
            }
        }
    }

    protected override void Revert(RevertContext a_context)
    {        
        if (a_context.Target.Targetable != null)
        {
            AIController controller = a_context.Target.Targetable.GetComponent<AIController>();

            if (controller != null)
            {
                // Removal passes the current m_proxy, so changing that field between apply and
                // revert would ask to remove a different override.
                controller.RemoveDefaultProxyOverride(m_proxy);
            }
        }
    }

    #endregion

    #region Combat effect interface

    public override string ToString()
    {
        return "Overrides the default proxy for the target";
    }

    #endregion

    #region Member variables

    [SerializeField]
    private CombatProxy m_proxy = null;

    #endregion
}
