/*
 * Discards any modifier card of the blocked type as soon as it enters the player's modifier hand;
 * other types are left alone.
 */
using UnityEngine;

public class ModifierBlockerMetaModifier : MetaModifier
{
    [SerializeField]
    private ModifierCard.ModifierType m_type = ModifierCard.ModifierType.Blessing;

    public override void Apply()
    {
        DeckManager.Instance.PlayerModifierHand.OnModifierCardAdded += OnModifierCardAdded;
    }

    public override void Revert()
    {
        DeckManager.Instance.PlayerModifierHand.OnModifierCardAdded -= OnModifierCardAdded;
    }

    private void OnModifierCardAdded(Card a_card)
    {
        ModifierCard card = a_card as ModifierCard;
        if (card != null && card.Type == m_type)
        {
            OnTrigger();
            // Deals the card from its current container straight to its discard deck, so it leaves
            // the hand again.
            CardManager.Instance.DealCard(card.Container, DeckManager.Instance.GetDiscardDeck(card), card);
        }
    }
}
