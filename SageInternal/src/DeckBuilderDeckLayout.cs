/*
 * Compresses the line once the deck outgrows m_cardCapacity, so the whole stack keeps the length
 * of a full-capacity deck: capacity 40 with 50 cards scales the spacing by 0.8. Awake records the
 * serialized spacing as the baseline, and Recalculate scales from that baseline and then has the
 * container reposition its cards.
 */
using UnityEngine;

public class DeckBuilderDeckLayout : CardContainerLayout
{
    private UnityEngine.Vector3 m_initialRotation;

    private UnityEngine.Vector3 m_initialCardSpacing;

    [SerializeField]
    private int m_cardCapacity = 40;

    private void Awake()
    {
        this.m_initialCardSpacing = this.m_cardSpacing;
    }

    public void Recalculate(CardContainer a_container)
    {
        int numberOfCards = a_container.Cards.Count;
        if (this.m_cardCapacity < numberOfCards)
        {
            float result = (float)this.m_cardCapacity / (float)numberOfCards;
            this.m_cardSpacing = this.m_initialCardSpacing * result;
        }
        else
        {
            this.m_cardSpacing = this.m_initialCardSpacing;
        }
        // Cards only move to the new spacing when the container repositions them.
        a_container.RepositionCards();
    }
}
