/*
 * Base for effects that are active only while every listed equipment card is in the player's
 * equipment hand. Apply and Revert subscribe to and unsubscribe from that hand's add and remove
 * events, and each event re-runs Process. Process calls the subclass's OnEquipped or OnUnequipped
 * only when the all-present state flips, and m_wasEquipped holds the last state.
 */
using System.Linq;
using UnityEngine;

public abstract class EquippedItemsMetaModifier : MetaModifier
{
    [SerializeField]
    private EquipmentCard[] m_items = null;

    private bool m_wasEquipped = false;

    protected abstract void OnEquipped();
    protected abstract void OnUnequipped();

    public override void Apply()
    {
        DeckManager.Instance.PlayerEquipmentHand.OnCardAddedEvent += OnCardAdded;
        DeckManager.Instance.PlayerEquipmentHand.OnCardRemovedEvent += OnCardRemoved;
        Process();

        foreach (Card card in DeckManager.Instance.PlayerModifierHand.Cards)
        {
            ModifierCard modifierCard = card as ModifierCard;
            if (modifierCard != null)
            {
                OnCardAdded(modifierCard);
            }
        }
    }

    public override void Revert()
    {
        DeckManager.Instance.PlayerEquipmentHand.OnCardAddedEvent -= OnCardAdded;
        DeckManager.Instance.PlayerEquipmentHand.OnCardRemovedEvent -= OnCardRemoved;

        foreach (Card card in DeckManager.Instance.PlayerModifierHand.Cards)
        {
            ModifierCard modifierCard = card as ModifierCard;
            if (modifierCard != null)
            {
                OnCardRemoved(modifierCard);
            }
        }

        // Reverting while still marked equipped undoes the subclass hook and clears the flag, so a
        // later Apply starts from unequipped.
        if (m_wasEquipped)
        {
            OnUnequipped();
            m_wasEquipped = false;
        }
    }

    private void OnCardAdded(Card a_card)
    {
        Process();
    }

    private void OnCardRemoved(Card a_card)
    {
        Process();
    }

    private void Process()
    {
        bool wasEquipped = true;
        var cards = DeckManager.Instance.PlayerEquipmentHand.Cards;
        // Matches by CardData.Id, so any card with the same id counts; an empty list counts as
        // equipped.
        foreach (EquipmentCard item in m_items)
        {
            wasEquipped &= cards.Any(c => c.CardData.Id == item.CardData.Id);
        }

        if (wasEquipped != m_wasEquipped)
        {
            if (wasEquipped)
            {
                OnEquipped();
            }
            else
            {
                OnUnequipped();
            }
            m_wasEquipped = wasEquipped;
        }
    }
}
