/*
 * Adds gold to the player or removes it. A positive amount is spawned as gold loot at the target
 * or, with m_drop off, added straight to the player. Otherwise gold is lowered, never below zero,
 * and the amount removed is spawned only when m_drop is set.
 */
using UnityEngine;

public class CombatEffectGold : CombatEffect
{
	[SerializeField] int m_amount;
	[SerializeField] bool m_drop = true;

	protected override void Apply(ApplyContext a_context)
	{
		Vector3 position = a_context.Target.Position;
		if (a_context.Target.Targetable != null)
			position = a_context.Target.Targetable.transform.position;
		if (m_amount > 0)
		{
			if (m_drop)
				LootManager.Instance.SpawnGold(position, m_amount);
			else
				Player.Instance.Gold = Player.Instance.Gold + m_amount;
		}
		else
		{
			int amount = Player.Instance.Gold;
			// Gold 10 with m_amount -4 gives diff -4. Gold 2 gives max(-2,0) - 2 = -2, so at most
			// the gold held is taken.
			int diff = Mathf.Max(amount + m_amount, 0) - amount;
			if (diff != 0)
			{
				Player.Instance.Gold = Player.Instance.Gold + diff;
				if (m_drop)
					LootManager.Instance.SpawnGold(position, -diff);
			}
		}
	}

	public override string ToString()
	{
		if (m_amount >= 0)
			return "Adds gold to the player";
		else
			return "Removes gold from the player";
	}
}
