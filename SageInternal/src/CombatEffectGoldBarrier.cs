/*
 * While applied, this hooks the target controller's ModifyDamageIn so incoming damage is partly
 * paid for with the player's gold. Revert unhooks the same handler, so the two calls must stay
 * paired.
 */
using UnityEngine;

public class CombatEffectGoldBarrier : CombatEffect
{
	[SerializeField] float m_ratio;
	[SerializeField] bool m_ignoreShowCard;

	protected override void Apply(ApplyContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			Controller controller = a_context.Target.Targetable.GetComponent<Controller>();
			if (controller != null)
				controller.ModifyDamageIn += ModifyDamage;
		}
	}

	protected override void Revert(RevertContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			Controller controller = a_context.Target.Targetable.GetComponent<Controller>();
			if (controller != null)
				controller.ModifyDamageIn -= ModifyDamage;
		}
	}

	void ModifyDamage(ICombatEffectContainer a_container, Targetable a_target, ref float a_damage, bool a_blocked)
	{
		// The gold spent is floor(damage × m_ratio), capped by the player's gold, and it always
		// comes from the player, not the target. Damage 25 at ratio 0.5 spends 12 gold and leaves
		// 13 damage; with only 5 gold it spends 5. The card shows only when something is paid.
		int amount = Mathf.Min(Mathf.FloorToInt(a_damage * m_ratio), Player.Instance.Gold);
		if (amount > 0)
		{
			if (!m_ignoreShowCard)
				Card.ShowCard(Container);
			a_damage -= amount;
			Player.Instance.Gold -= amount;
		}
	}

	public override string ToString()
	{
		return "Gold blocks incoming damage";
	}
}
