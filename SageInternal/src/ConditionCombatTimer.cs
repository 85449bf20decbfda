/*
 * Compares the named combat timer, read as a float, with the integer m_value. Both tests are
 * inclusive.
 */
using System;
using UnityEngine;

public class ConditionCombatTimer : Condition
{
    [SerializeField]
    private string m_timerId;
    [SerializeField]
    private TimerCheckType m_timerCheckType;
    [SerializeField]
    private int m_value;

    public enum TimerCheckType
    {
        LessThanEqual,
        GreaterThanEqual
    }

    protected override bool Check()
    {
        float counter = CombatManager.Instance.GetTimer(m_timerId);

        // The int threshold converts to float, so with m_value 5 a timer of 4.9 passes only
        // LessThanEqual and 5.0 passes both.
        switch (m_timerCheckType)
        {
        case TimerCheckType.GreaterThanEqual:
            return counter >= m_value;
        case TimerCheckType.LessThanEqual:
            return counter <= m_value;
        default:
            throw new NotSupportedException();
        }


    }
}
