/*
 * Reports whether the referenced disabled action is completing. With no action assigned, the check
 * fails.
 */
using UnityEngine;

public class ConditionDisabledCompleting : Condition
{
    [SerializeField]
    private ActionDisabled m_actionInstance;

    protected override bool Check()
    {
        if (m_actionInstance == null)
        {
            return false;
        }

        return m_actionInstance.IsCompleting;
    }
}
