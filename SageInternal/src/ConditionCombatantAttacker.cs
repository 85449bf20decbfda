/*
 * Resolves two contexts in turn: this condition's context, then that object's own context, which
 * defaults to Target. It then asks AIManager whether the first object's AIController may attack
 * the second object's Targetable.
 */
using UnityEngine;

public class ConditionCombatantAttacker : Condition
{
    [SerializeField]
    private BehaviourUtils.Context m_context;
    [SerializeField]
    private BehaviourUtils.Context m_contextsContext = BehaviourUtils.Context.Target;

    protected override bool Check()
    {
        GameObject obj = BehaviourUtils.GetContext(this, m_context);
        if (obj == null)
        {
            return false;
        }

        GameObject combatant = BehaviourUtils.GetContext(obj, m_contextsContext);
        if (combatant == null)
        {
            return false;
        }

        // The controller comes from the first context object and the Targetable from the second.
        // If either is missing, the check fails.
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

        // We are a combatant and are waiting to attack our single target (we are potential attackers)
        return AIManager.Instance.CanCombatantAttack(targetableCombatant, controller);
    }
}
