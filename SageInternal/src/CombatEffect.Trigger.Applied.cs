/*
 * Fires the trigger at once each time this effect is applied.
 */
using UnityEngine;

public class CombatEffectTriggerApplied : CombatEffectTrigger
{
	protected override void Apply(CombatEffect.ApplyContext a_context)
	{
		Trigger(Container, a_context.Target.Targetable, Source.transform);
	}
}
