/*
 * Fires the trigger each time the target's Controller reports a miss, for as long as the effect
 * stays applied. Apply adds the handler and Revert removes it from the same Controller. A target
 * lacking a Targetable or Controller is skipped.
 */
using UnityEngine;

public class CombatEffectTriggerMiss : CombatEffectTrigger
{
    protected override void Apply(CombatEffect.ApplyContext a_context)
    {
        if (a_context.Target.Targetable != null)
        {
            Controller component = a_context.Target.Targetable.GetComponent<Controller>();

            if (component != null)
            {
                component.OnMiss += OnMiss;
            }
        }
    }

    protected override void Revert(CombatEffect.RevertContext a_context)
    {
        if (a_context.Target.Targetable != null)
        {
            Controller component = a_context.Target.Targetable.GetComponent<Controller>();

            if (component != null)
            {
                component.OnMiss -= OnMiss;
            }
        }
    }

    private void OnMiss(ICombatEffectContainer a_container)
    {
        // The miss event carries no victim, so the container's source serves as both the trigger
        // target and the origin transform.
        Trigger(a_container, a_container.Source, a_container.Source.transform);
    }
}
