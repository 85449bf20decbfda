/*
 * Adjusts a target's reanimate chance by hooking the ModifyReanimateChance event on its
 * AIController, so targets without an AIController are never affected; base.Modify does the
 * change.
 */
using UnityEngine;

public class CombatEffectModifierReanimateChance : CombatEffectModifier
{
	protected override string Name
	{
		get
		{
			return "Reanimate Chance";
		}
	}

	protected override void Subscribe(Targetable a_target)
	{
		// Looks for AIController rather than Controller, unlike most modifiers here.
		AIController component = a_target.GetComponent<AIController>();
		if (component != null)
		{
			component.ModifyReanimateChance += this.ModifyReanimateChance;
		}
	}

	protected override void Unsubscribe(Targetable a_target)
	{
		AIController component = a_target.GetComponent<AIController>();
		if (component != null)
		{
			component.ModifyReanimateChance -= this.ModifyReanimateChance;
		}
	}

	private void ModifyReanimateChance(ICombatEffectContainer a_container, Targetable a_target, ref float a_chance)
	{
		base.Modify(a_container, a_target, ref a_chance);
	}
}
