/*
 * Lays out upgrade cards as one row of piles, one pile per distinct card id, centred on the origin
 * with m_cardSpacing between piles. Extra copies of an id stack on the first copy's position,
 * offset by m_pileSpacing for each copy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UpgradeContainerLayout : CardContainerLayout
{
    #region Editor Fields
    [SerializeField]
    protected Vector3 m_pileSpacing;
    #endregion

    #region Public Functions
    public override Vector3 GetCardTargetPosition(Card a_card, List<Card> a_cards)
    {
        //Determine the available pile coordinates
        //(we don't want to show multiple copies of the same card)
        List<Card> filteredCards = new List<Card>();
        bool cardIncluded = false;

        foreach (Card card in a_cards)
        {
            if (!filteredCards.Any(c => c.CardData.Id == card.CardData.Id))
            {
                filteredCards.Add(card);
                if (card == a_card)
                    cardIncluded = true;
            }
        }

        // The first copy of each id sits in the row. With three distinct ids, the row indices give
        // -1, 0 and +1 times m_cardSpacing.
        if (cardIncluded)
            return m_cardSpacing * (filteredCards.IndexOf(a_card) - (filteredCards.Count - 1) / 2.0f);

        //Determine the stack positions for the cards
        List<Card> stackedCards = a_cards.Where(c => c.CardData.Id == a_card.CardData.Id).ToList();
        int stackIndex = stackedCards.IndexOf(a_card);

        Card filteredCard = filteredCards.FirstOrDefault(c => c.CardData.Id == a_card.CardData.Id);
        int filteredIndex = filteredCards.IndexOf(filteredCard);

        Vector3 filteredOffset = m_cardSpacing * (filteredIndex - (filteredCards.Count - 1) / 2.0f);

        Vector3 stackOffset = m_pileSpacing * stackIndex;

        return filteredOffset + stackOffset;
    }
    #endregion
}
