/*
 * On each shop sale, discards every blessing card from the player's modifier hand and adds
 * m_goldPerBlessing per card to the sale gold; 3 blessings at 50 add 150.
 */
using System.Linq;
using UnityEngine;

public class RingOfEnlightenmentMetaModifier : MetaModifier
{
    [SerializeField]
    private int m_goldPerBlessing = 50;

    public override void Apply()
    {
        Shop.ModifySaleGold += ModifySaleGold;
    }

    public override void Revert()
    {
        Shop.ModifySaleGold -= ModifySaleGold;
    }

    private void ModifySaleGold(ref int a_gold)
    {
        // Copied to an array first, so the loop walks a fixed set while cards are dealt out of the
        // hand.
        Card[] blessingCards = DeckManager.Instance.PlayerModifierHand.Cards.Where(c => (c as ModifierCard).Type == ModifierCard.ModifierType.Blessing).ToArray();
        foreach (Card card in blessingCards)
        {
            CardManager.Instance.DealCard(card.Container, DeckManager.Instance.GetDiscardDeck(card), card);
        }

        if (blessingCards.Length > 0)
        {
            OnTrigger();
            a_gold += m_goldPerBlessing * blessingCards.Length;
        }
    }
}
