/*
 * Reports the context controller's AnimateDeath flag. The check fails when the context or its
 * Controller component is missing.
 */
using UnityEngine;

public class ConditionAnimateDeath : Condition
{
    [SerializeField]
    private BehaviourUtils.Context m_context;

    protected override bool Check()
    {
        GameObject context = BehaviourUtils.GetContext(this, m_context);
        if (context == null)
        {
            return false;
        }

        Controller controller = context.GetComponent<Controller>();
        if (controller == null)
        {
            return false;
        }

        return controller.AnimateDeath;
    }
}
