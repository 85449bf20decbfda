/*
 * Moves the card at TopIndex to the last slot and closes its gap: with 4 cards and TopIndex 1,
 * cards 0 to 3 sit at steps 0, 3, 1 and 2. Rotation is left to the base layout.
 */
using UnityEngine;

public class ShopSelectLayout : CardContainerLayout
{
    private int m_topIndex;

    public int TopIndex
    {
        get
        {
            return this.m_topIndex;
        }
        set
        {
            this.m_topIndex = value;
        }
    }

    public override UnityEngine.Vector3 GetCardTargetPosition(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        int index = a_cards.IndexOf(a_card);

        if (index > this.m_topIndex)
        {
            index--;
        }
        else if (index == m_topIndex)
        {
            index = a_cards.Count - 1;
        }

        return this.m_cardSpacing * (float)index;
    }
}
