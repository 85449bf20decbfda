/*
 * Compares the context actor's BehaviourLevel with m_level, using either a less-or-equal or a
 * greater-or-equal test. A missing context or Actor component fails the check.
 */
using System;
using UnityEngine;

public class ConditionBehaviourLevel : Condition
{
    [SerializeField]
    private BehaviourUtils.Context m_context;
    [SerializeField]
    private BehaviourLevelCheckType m_behaviourLevelCheckType;
    [SerializeField]
    private int m_level;

    public enum BehaviourLevelCheckType
    {
        LessThanEqual,
        GreaterThanEqual
    }

    protected override bool Check()
    {
        GameObject obj = BehaviourUtils.GetContext(this, m_context);
        if (obj == null)
        {
            return false;
        }

        Actor actor = obj.GetComponent<Actor>();
        if (actor == null)
        {
            return false;
        }

        // The int level is widened to float before comparing. Both tests are inclusive, so level 3
        // against m_level 3 passes either type, while level 4 passes only GreaterThanEqual.
        float behaviourLevel = actor.BehaviourLevel;
        switch (m_behaviourLevelCheckType)
        {
        case BehaviourLevelCheckType.GreaterThanEqual:
            return (behaviourLevel >= m_level);
        case BehaviourLevelCheckType.LessThanEqual:
            return (behaviourLevel <= m_level);
        default:
            throw new NotImplementedException();
        }
    }
}
