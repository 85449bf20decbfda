/*
 * Asks the context object's Controller whether it is stunned, prone or frozen, passing m_lookAhead
 * to the matching query.
 */
using System;
using UnityEngine;

public class ConditionDisabled : Condition
{
    [SerializeField]
    private BehaviourUtils.Context m_context;
    [SerializeField]
    private State m_state;
    [SerializeField]
    private float m_lookAhead;

    public enum State
    {
        Stunned,
        Prone,
        Frozen
    }

    protected override bool Check()
    {
        GameObject obj = BehaviourUtils.GetContext(this, m_context);
        if (obj == null)
        {
            return false;
        }

        Controller controller = obj.GetComponent<Controller>();
        if (controller == null)
        {
            return false;
        }

        // A missing context or controller fails quietly. A State value outside the three defined
        // throws NotSupportedException.
        switch (m_state)
        {
        case State.Stunned:
            return controller.IsStunned(m_lookAhead);
        case State.Prone:
            return controller.IsProne(m_lookAhead);
        case State.Frozen:
            return controller.IsFrozen(m_lookAhead);
        default:
            throw new NotSupportedException();
        }
    }
}
