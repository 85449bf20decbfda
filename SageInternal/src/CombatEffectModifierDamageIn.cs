/*
 * Adjusts incoming damage on a target's Controller by hooking its ModifyDamageIn event and passing
 * the value through base.Modify, optionally only for blocked or only for unblocked hits.
 */
using UnityEngine;

public class CombatEffectModifierDamageIn : CombatEffectModifier
{
	[SerializeField]
	private bool m_onlyModifyBlockedDamage;

	[SerializeField]
	private bool m_onlyModifyUnblockedDamage;

	protected override string Name
	{
		get
		{
			return "Damage In";
		}
	}

	protected override void Subscribe(Targetable a_target)
	{
		Controller component = a_target.GetComponent<Controller>();
		// Targets without a Controller get no hook.
		if (component != null)
		{
			component.ModifyDamageIn += this.ModifyDamage;
		}
	}

	protected override void Unsubscribe(Targetable a_target)
	{
		Controller component = a_target.GetComponent<Controller>();
		if (component != null)
		{
			component.ModifyDamageIn -= this.ModifyDamage;
		}
	}

	private void ModifyDamage(ICombatEffectContainer a_container, Targetable a_target, ref float a_damage, bool a_blocked)
	{
		// With both flags set, every hit returns early here or below, so nothing is changed.
		if (this.m_onlyModifyBlockedDamage && !a_blocked)
		{
			return;
		}
		if (this.m_onlyModifyUnblockedDamage && a_blocked)
		{
			return;
		}
		base.Modify(a_container, a_target, ref a_damage);
	}
}
