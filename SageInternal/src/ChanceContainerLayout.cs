/*
 * Centres the row on the container: with 3 cards and x spacing 1, indexes 0, 1 and 2 sit at -1, 0
 * and 1.
 */
using UnityEngine;

public class ChanceContainerLayout : CardContainerLayout
{
    public override UnityEngine.Vector3 GetCardTargetPosition(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        return this.m_cardSpacing * (float)(a_cards.IndexOf(a_card) - ((a_cards.Count - 1) * 0.5f));
    }
}
