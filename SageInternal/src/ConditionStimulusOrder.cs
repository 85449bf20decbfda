/*
 * Checks whether the Actor found through m_context is receiving an order stimulus whose order
 * string equals m_order. A missing context, Actor or order stimulus fails the check.
 */
using UnityEngine;

public class ConditionStimulusOrder : Condition
{
    [SerializeField]
    private BehaviourUtils.Context m_context;

    [SerializeField]
    private string m_order;

    // Returns true if an order stimulus matching m_order is being received
    protected override bool Check()
    {
        GameObject obj = BehaviourUtils.GetContext(this, m_context);
        if (obj == null)
        {
            return false;
        }
        Actor component = obj.GetComponent<Actor>();
        if (component == null)
        {
            return false;
        }
        StimulusOrder stimulusOrder = component.ActiveStimulus as StimulusOrder;
        if (stimulusOrder == null)
        {
            return false;
        }
        // This is ordinal, case-sensitive equality, so a null m_order matches only a null order.
        return stimulusOrder.Order == m_order;
    }
}
