/*
 * With more than two cards, shifts the indexes so the last two sit at steps 0 and 1 and earlier
 * ones at negative steps: 4 cards go to -2, -1, 0 and 1. The top-card spacing of DeckLayout is not
 * used.
 */
using UnityEngine;

public class InventoryUpgradeLayout : DeckLayout
{
    public override UnityEngine.Vector3 GetCardTargetPosition(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        int index = a_cards.IndexOf(a_card);
        if (a_cards.Count > 2)
            index = index - (a_cards.Count - 2);
        return this.m_cardSpacing * (float)index;
    }
}
