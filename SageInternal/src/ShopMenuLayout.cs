/*
 * Lays cards in a line centred on m_offset, which Recalculate sets to half the card count before
 * it has the container reposition its cards. With ObeyCardFlip set, flipped cards take the
 * mirrored index, so a fully flipped row runs in reverse. OnCardSelected records the selected
 * card's index in SelectionIndex, which positions here do not use.
 */
using UnityEngine;

public class ShopMenuLayout : CardContainerLayout
{
    private int m_offset;

    private int m_selectionIndex;

    public int SelectionIndex
    {
        get
        {
            return this.m_selectionIndex;
        }
        set
        {
            this.m_selectionIndex = value;
        }
    }

    public void Recalculate(CardContainer a_container)
    {
        // Integer division: 5 cards give 2 and positions -2 to 2, while 4 cards give 2 and
        // positions -2 to 1.
        m_offset = a_container.Cards.Count / 2;
        a_container.RepositionCards();
    }

    public override UnityEngine.Vector3 GetCardTargetPosition(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        int position;
        if (this.ObeyCardFlip && a_card.Flipped)
            position = a_cards.Count - 1 - a_cards.IndexOf(a_card) - this.m_offset;
        else
            position = a_cards.IndexOf(a_card) - this.m_offset;
        return this.m_cardSpacing * (float)position;
    }

    public override void OnCardSelected(Card a_card, System.Collections.Generic.List<Card> a_cards, bool a_selected)
    {
        base.OnCardSelected(a_card, a_cards, a_selected);
        if (a_selected)
        {
            int index = a_cards.IndexOf(a_card);
            if (index != this.m_selectionIndex)
            {
                this.m_selectionIndex = index;
            }
        }
    }
}
