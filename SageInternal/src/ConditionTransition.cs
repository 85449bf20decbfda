using System;
using UnityEngine;

public class ConditionTransition : Condition
{
    [SerializeField]
    private Action m_from;

    [SerializeField]
    private bool m_checkPointOfNoReturn;

    // Returns true if the running transition action, other than this one, is able to transition.
    // If m_from is set, that action is checked instead; it must be running.
    // With m_checkPointOfNoReturn, an action that has not reached its point of no return also counts.
    protected override bool Check()
    {
        // When m_from is set it takes precedence and the actor lookup is skipped.
        if (m_from != null)
        {
            if (!m_from.IsRunning)
            {
                return false;
            }
            // An m_from that is not an IActionTransition always fails.
            IActionTransition actionTransition = m_from as IActionTransition;
            if (actionTransition == null)
            {
                return false;
            }
            return actionTransition.CanTransition || (m_checkPointOfNoReturn && !actionTransition.HasReachedPointOfNoReturn);
        }
        Actor actor = BehaviourUtils.GetActor(this);
        if (actor == null)
        {
            return false;
        }
        IActionTransition runningActionTransition = actor.GetRunningAction(typeof(IActionTransition)) as IActionTransition;
        if (runningActionTransition == null)
        {
            return false;
        }
        // The action owning this condition never satisfies it by itself.
        if (runningActionTransition == BehaviourUtils.GetAction(this))
        {
            return false;
        }
        return runningActionTransition.CanTransition || (m_checkPointOfNoReturn && !runningActionTransition.HasReachedPointOfNoReturn);
    }
}
