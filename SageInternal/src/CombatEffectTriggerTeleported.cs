/*
 * Subscribes to the applied target's Controller teleport event and fires the trigger for each
 * teleport, for as long as the effect is applied. Apply and Revert add and remove the same handler
 * on the same Controller.
 */
using UnityEngine;

public class CombatEffectTriggerTeleported : CombatEffectTrigger
{
    protected override void Apply(CombatEffect.ApplyContext a_context)
    {
        if (a_context.Target.Targetable != null)
        {
            Controller component = a_context.Target.Targetable.GetComponent<Controller>();

            if (component != null)
            {
                component.OnTeleported += OnTeleported;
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
                component.OnTeleported -= OnTeleported;
            }
        }
    }

    private void OnTeleported(ICombatEffectContainer a_container, Controller a_controller)
    {
        // The event supplies a Controller, so its Targetable is looked up here. If there is none,
        // null is passed to Trigger.
        Targetable targetable = a_controller.GetComponent<Targetable>();
        Trigger(a_container, targetable, a_container.Source.transform);
    }
}
