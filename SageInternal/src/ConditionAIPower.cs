/*
 * Passes only when the context object's AIController reports a Power exactly equal to m_power. A
 * missing context or controller yields false.
 */
using UnityEngine;

public class ConditionAIPower : Condition
{
    [SerializeField]
    private BehaviourUtils.Context m_context;
    [SerializeField]
    private int m_power;

    protected override bool Check()
    {
        GameObject obj = BehaviourUtils.GetContext(this, m_context);
        if (obj == null)
        {
            return false;
        }

        AIController controller = obj.GetComponent<AIController>();
        if (controller == null)
        {
            return false;
        }

        return controller.Power == m_power;
    }
}
