/*
 * Observes a CombatEffectModifier for the applied target and fires the trigger when that modifier
 * reports an event. Two inspector flags choose whether events that involve the observer, or events
 * that do not, may fire. Registration is keyed by the target's Targetable, so Revert must remove
 * the same pair that Apply added.
 */
using UnityEngine;

/// <summary>
/// Trigger when target that marched the trigger modifies controller with a damage
/// </summary>
public class CombatEffectTriggerModified : CombatEffectTrigger
{
    [SerializeField] private CombatEffectModifier m_effect;
    [SerializeField] private bool m_triggerWhenInvolved = true;
    [SerializeField] private bool m_triggerWhenNotInvolved = true;

    protected override void Apply(CombatEffect.ApplyContext a_context)
    {
        if (a_context.Target.Targetable != null)
        {
            m_effect.AddObserver(a_context.Target.Targetable, OnModifyEvent);
        }
    }

    protected override void Revert(CombatEffect.RevertContext a_context)
    {
        if (a_context.Target.Targetable != null)
        {
            m_effect.RemoveObserver(a_context.Target.Targetable, OnModifyEvent);
        }
    }

    private void OnModifyEvent(ICombatEffectContainer a_container, Targetable a_target, Targetable a_observer)
    {
        // The observer counts as involved when it is the container's source or the modified
        // target. Each case is gated by its own flag, so setting both flags false suppresses every
        // event.
        if (a_container.Source == a_observer || a_target == a_observer)
        {
            if (m_triggerWhenInvolved == false)
            {
                return;
            }
        }
        else
        {
            if (m_triggerWhenNotInvolved == false)
            {
                return;
            }
        }

        // The origin transform comes from this trigger's own Source, not from the container's
        // source.
        Trigger(a_container, a_target, Source.transform);
    }
}
