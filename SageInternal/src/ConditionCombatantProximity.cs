/*
 * Resolves this condition's context, then that object's own context, which defaults to Target. It
 * then asks AIManager whether the second object's Targetable lies in the inner melee, outer melee
 * or ranged band of the first object's AIController.
 */
using System;
using UnityEngine;

public class ConditionCombatantProximity : Condition
{
    [SerializeField]
    private BehaviourUtils.Context m_context;
    [SerializeField]
    private Proximity m_proximity;
    [SerializeField]
    private BehaviourUtils.Context m_contextsContext = BehaviourUtils.Context.Target;

    public enum Proximity
    {
        Inner,
        Outer,
        Ranged
    }

    protected override bool Check()
    {
        GameObject obj = BehaviourUtils.GetContext(this, m_context);
        if (obj == null)
        {
            return false;
        }

        // The second lookup starts from the resolved object, not from this condition. Any failed
        // lookup or missing component returns false before AIManager is asked.
        GameObject combatant = BehaviourUtils.GetContext(obj, m_contextsContext);
        if (combatant == null)
        {
            return false;
        }

        AIController controller = obj.GetComponent<AIController>();
        if (controller == null)
        {
            return false;
        }

        Targetable targetableCombatant = combatant.GetComponent<Targetable>();
        if (targetableCombatant == null)
        {
            return false;
        }

        // Each Proximity value maps to exactly one AIManager query. A value outside the three
        // defined throws NotSupportedException instead of returning false.
        switch (m_proximity)
        {
        case Proximity.Inner:
            return AIManager.Instance.IsCombatantInMeleeInner(targetableCombatant, controller);
        case Proximity.Outer:
            return AIManager.Instance.IsCombatantInMeleeOuter(targetableCombatant, controller);
        case Proximity.Ranged:
            return AIManager.Instance.IsCombatantInRanged(targetableCombatant, controller);
        default:
            throw new NotSupportedException();
        }
    }
}
