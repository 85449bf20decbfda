/*
 * Fires the trigger once, using this trigger's Container, when the effect is reverted from a
 * target.
 */
using UnityEngine;

public class CombatEffectTriggerReverted : CombatEffectTrigger
{
    protected override void Revert(CombatEffect.RevertContext a_context)
    {
        Trigger(Container, a_context.Target.Targetable, Source.transform);
    }
}
