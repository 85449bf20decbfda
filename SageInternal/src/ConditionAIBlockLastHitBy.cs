/*
 * Passes when the seconds since the context's controller was last hit by a blockable attack fall
 * in [m_range.x, m_range.y).
 */
using UnityEngine;

public class ConditionAIBlockLastHitBy : Condition
{
    [SerializeField]
    private BehaviourUtils.Context m_context;
    [SerializeField]
    private Vector2 m_range;

    protected override bool Check()
    {
        GameObject obj = BehaviourUtils.GetContext(this, m_context);
        if (obj == null)
        {
            return false;
        }

        Controller controller = obj.GetComponent<Controller>();
        float time = Time.time - controller.LastHitByBlockableTime;
        // With range (0.2, 1) and a hit at 5.0, times from 5.2 up to just under 6.0 pass, because
        // the upper bound is exclusive.
        return (time >= m_range.x) && (time < m_range.y);
    }
}
