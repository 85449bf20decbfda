/*
 * Gives or takes away the player's food. A positive amount is spawned as food loot at the target,
 * preferring the targetable's transform position. Otherwise the player's food is lowered, never
 * below zero, and the amount taken is spawned there.
 */
using UnityEngine;

public class CombatEffectFood : CombatEffect
{
	[SerializeField] int m_amount;

	protected override void Apply(ApplyContext a_context)
	{
		Vector3 position = a_context.Target.Position;
		if (a_context.Target.Targetable != null)
			position = a_context.Target.Targetable.transform.position;
		if (m_amount > 0)
		{
			LootManager.Instance.SpawnFood(position, m_amount);
		}
		else
		{
			int amount = Player.Instance.Food;
			// diff is the clamped change and is never positive. Food 3 with m_amount -5 gives
			// max(-2,0) - 3 = -3, so food drops to 0 and 3 is spawned. An amount of 0 gives diff 0
			// and does nothing.
			int diff = Mathf.Max(amount + m_amount, 0) - amount;
			if (diff != 0)
			{
				Player.Instance.Food = Player.Instance.Food + diff;
				LootManager.Instance.SpawnFood(position, -diff);
			}
		}
	}

	public override string ToString()
	{
		if (m_amount >= 0)
			return "Adds food to the player";
		else
			return "Removes food from the player";
	}
}
