/*
 * Stacks cards m_cardSpacing apart by index, except the last card in the list, which sits at the
 * position of the card below it plus m_topCardSpacing.
 */
using UnityEngine;

public class DeckLayout : CardContainerLayout
{
    [SerializeField]
    protected UnityEngine.Vector3 m_topCardSpacing;

    public override UnityEngine.Vector3 GetCardTargetPosition(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        int index = a_cards.IndexOf(a_card);
        if(index < a_cards.Count - 1)
            return this.m_cardSpacing * (float)index;
        // A single card has index 0, so it lands at -m_cardSpacing + m_topCardSpacing.
        return this.m_cardSpacing * (index - 1) + m_topCardSpacing;
    }
}
