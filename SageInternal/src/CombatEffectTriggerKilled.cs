/*
 * Subscribes to the target's Controller kill event while the effect is applied, and fires the
 * trigger for each kill that event reports. The killed object's Targetable becomes the trigger
 * target. Apply and Revert must run in pairs on the same target so that the handler gets removed.
 * A target with no Targetable or no Controller is skipped without error.
 */
using UnityEngine;

/// <summary>
/// Trigger when target that marched the trigger performs a kill with a killing attack
/// </summary>
public class CombatEffectTriggerKilled : CombatEffectTrigger
{
    protected override void Apply(CombatEffect.ApplyContext a_context)
    {
        if (a_context.Target.Targetable != null)
        {
            Controller component = a_context.Target.Targetable.GetComponent<Controller>();

            if (component != null)
            {
                component.OnKilled += OnKilled;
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
                component.OnKilled -= OnKilled;
            }
        }
    }

    private void OnKilled(ICombatEffectContainer a_container, Destroyable a_destroyable)
    {
        // GetComponent returns null when the destroyed object has no Targetable, and that null is
        // passed straight on to Trigger.
        Targetable targetable = a_destroyable.GetComponent<Targetable>();
        Trigger(a_container, targetable, a_container.Source.transform);
    }
}
