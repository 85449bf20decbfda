/*
 * Returns m_value times the player's curse count, with m_min and m_max clamping only when
 * positive.
 */
using System;
using System.Linq;
using UnityEngine;

public class CombatModifierCurses : CombatModifier
{
	[SerializeField]
	private float m_value;

	[SerializeField]
	private int m_min;

	[SerializeField]
	private int m_max;

	protected override float GetValue(Targetable a_targetable)
	{
		int curseCount;
		// Outside dev runs, Curse cards in the modifier hand are counted; in dev runs the
		// ModifiersData curse list is used.
		if (!Game.IsDevRun)
		{
			curseCount = DeckManager.Instance.PlayerModifierHand.Cards.Count((Card c) => (c as ModifierCard).Type == ModifierCard.ModifierType.Curse);
		}
		else
		{
			curseCount = Player.Instance.ModifiersData.Curses.Count;
		}
		if (this.m_min > 0)
		{
			curseCount = Mathf.Max(this.m_min, curseCount);
		}
		if (this.m_max > 0)
		{
			curseCount = Mathf.Min(this.m_max, curseCount);
		}
		return this.m_value * curseCount;
	}
}
