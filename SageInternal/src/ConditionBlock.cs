/*
 * Passes when the context object's Controller reports CanBlock. A missing context fails the check.
 */
using UnityEngine;

public class ConditionBlock : Condition
{
    [SerializeField]
    private BehaviourUtils.Context m_context;

    protected override bool Check()
    {
        GameObject obj = BehaviourUtils.GetContext(this, m_context);
        if (obj == null)
        {
            return false;
        }

        Controller controller = obj.GetComponent<Controller>();
        return controller.CanBlock;
    }
}
