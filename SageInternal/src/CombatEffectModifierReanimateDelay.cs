/*
 * Adjusts a target's reanimate delay through the ModifyReanimateDelay event of its AIController,
 * passing the event's container, target and delay straight to base.Modify.
 */
using UnityEngine;

public class CombatEffectModifierReanimateDelay : CombatEffectModifier
{
	protected override string Name
	{
		get
		{
			return "Reanimate Delay";
		}
	}

	protected override void Subscribe(Targetable a_target)
	{
		// Only objects carrying an AIController are hooked; others are left alone by both
		// Subscribe and Unsubscribe.
		AIController component = a_target.GetComponent<AIController>();
		if (component != null)
		{
			component.ModifyReanimateDelay += this.ModifyReanimateDelay;
		}
	}

	protected override void Unsubscribe(Targetable a_target)
	{
		AIController component = a_target.GetComponent<AIController>();
		if (component != null)
		{
			component.ModifyReanimateDelay -= this.ModifyReanimateDelay;
		}
	}

	private void ModifyReanimateDelay(ICombatEffectContainer a_container, Targetable a_target, ref float a_delay)
	{
		base.Modify(a_container, a_target, ref a_delay);
	}
}
