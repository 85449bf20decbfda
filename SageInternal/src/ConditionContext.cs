/*
 * Passes when both context lookups succeed: this condition's context resolves to an object, and
 * that object's own context, which defaults to Target, resolves as well.
 */
using UnityEngine;

public class ConditionContext : Condition
{
    [SerializeField]
    private BehaviourUtils.Context m_context;
    [SerializeField]
    private BehaviourUtils.Context m_contextsContext = BehaviourUtils.Context.Target;

    protected override bool Check()
    {
        GameObject obj = BehaviourUtils.GetContext(this, m_context);
        if (obj == null)
        {
            return false;
        }

        GameObject combatant = BehaviourUtils.GetContext(obj, m_contextsContext);
        return (combatant != null);
    }
}
