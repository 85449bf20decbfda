/*
 * Passes when the context object's AIController is in mode m_mode. A missing context or controller
 * makes the check fail.
 */
using UnityEngine;

public class ConditionAIMode : Condition
{
    [SerializeField]
    private BehaviourUtils.Context m_context;
    [SerializeField]
    private AIMode m_mode;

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

        return controller.Mode == m_mode;
    }
}
