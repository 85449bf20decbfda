/*
 * Fires the trigger whenever the applied target's Controller reports a reflection. The reflected
 * target is passed as the trigger target, and the container source's transform as the origin. The
 * subscription lasts from Apply to Revert, and a target missing a Targetable or Controller never
 * fires.
 */
using UnityEngine;

public class CombatEffectTriggerReflected : CombatEffectTrigger
{
    protected override void Apply(CombatEffect.ApplyContext a_context)
    {
        if (a_context.Target.Targetable != null)
        {
            Controller component = a_context.Target.Targetable.GetComponent<Controller>();

            if (component != null)
            {
                component.OnReflected += OnReflected;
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
                component.OnReflected -= OnReflected;
            }
        }
    }

    private void OnReflected(ICombatEffectContainer a_container, Targetable a_target)
    {
        Trigger(a_container, a_target, a_container.Source.transform);
    }
}
