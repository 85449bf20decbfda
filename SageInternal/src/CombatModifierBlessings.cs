/*
 * Returns m_value times the player's blessing count, clamped below by m_min and above by m_max
 * when each is positive.
 */
using System;
using System.Linq;
using UnityEngine;

public class CombatModifierBlessings : CombatModifier
{
	[SerializeField]
	private float m_value;

	[SerializeField]
	private int m_min;

	[SerializeField]
	private int m_max;

	protected override float GetValue(Targetable a_targetable)
	{
		int blessingCount;
		// Normal runs count Blessing cards in the modifier hand; dev runs read the count from
		// Player.Instance.ModifiersData instead.
		if (!Game.IsDevRun)
		{
			blessingCount = DeckManager.Instance.PlayerModifierHand.Cards.Count((Card c) => (c as ModifierCard).Type == ModifierCard.ModifierType.Blessing);
		}
		else
		{
			blessingCount = Player.Instance.ModifiersData.Blessings.Count;
		}
		if (this.m_min > 0)
		{
			blessingCount = Mathf.Max(this.m_min, blessingCount);
		}
		if (this.m_max > 0)
		{
			blessingCount = Mathf.Min(this.m_max, blessingCount);
		}
		return this.m_value * blessingCount;
	}
}
