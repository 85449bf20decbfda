/*
 * Delegates to the referenced action when it implements IActionCondition. Otherwise, including
 * when no action is set, the check fails.
 */
using UnityEngine;

public class ConditionAction : Condition
{
    [SerializeField]
    private Action m_actionInstance;

    protected override bool Check()
    {
        IActionCondition action = m_actionInstance as IActionCondition;
        if (action == null)
        {
            return false;
        }

        return action.Check();
    }
}
