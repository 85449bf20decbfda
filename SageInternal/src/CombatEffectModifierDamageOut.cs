/*
 * Adjusts outgoing damage through the target Controller's ModifyDamageOut event, with base.Modify
 * doing the change and two flags limiting it to blocked or unblocked hits.
 */
using UnityEngine;

public class CombatEffectModifierDamageOut : CombatEffectModifier
{
	[SerializeField]
	private bool m_onlyModifyBlockedDamage;

	[SerializeField]
	private bool m_onlyModifyUnblockedDamage;

	protected override string Name
	{
		get
		{
			return "Damage Out";
		}
	}

	protected override void Subscribe(Targetable a_target)
	{
		Controller component = a_target.GetComponent<Controller>();
		// A missing Controller means no subscription, and Unsubscribe then also does nothing.
		if (component != null)
		{
			component.ModifyDamageOut += this.ModifyDamage;
		}
	}

	protected override void Unsubscribe(Targetable a_target)
	{
		Controller component = a_target.GetComponent<Controller>();
		if (component != null)
		{
			component.ModifyDamageOut -= this.ModifyDamage;
		}
	}

	private void ModifyDamage(ICombatEffectContainer a_container, Targetable a_target, ref float a_damage, bool a_blocked)
	{
		// The flags filter before base.Modify; setting both skips every hit.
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
