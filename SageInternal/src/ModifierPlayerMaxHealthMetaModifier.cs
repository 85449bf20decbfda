using UnityEngine;

/// <summary>
/// Each held modifier of the chosen type adds a max-health offset; Apply counts cards already held
/// and Revert removes the offsets for those still held. The hand raises its add event for this
/// modifier's own card after Apply, and its remove event before Revert, so Apply leaves that card
/// to the event.
/// </summary>
public class ModifierPlayerMaxHealthMetaModifier : MetaModifier
{
    [SerializeField]
    private ModifierCard.ModifierType m_modifierType = ModifierCard.ModifierType.Blessing;
    [SerializeField]
    private float m_maxHealth = 0;

    public override void Apply()
    {
        DeckManager.Instance.PlayerModifierHand.OnModifierCardAdded += OnCardAdded;
        DeckManager.Instance.PlayerModifierHand.OnModifierCardRemoved += OnCardRemoved;
        foreach (Card card in DeckManager.Instance.PlayerModifierHand.Cards)
        {
            if (card != Card)
            {
                OnCardAdded(card);
            }
        }
    }

    public override void Revert()
    {
        DeckManager.Instance.PlayerModifierHand.OnModifierCardAdded -= OnCardAdded;
        DeckManager.Instance.PlayerModifierHand.OnModifierCardRemoved -= OnCardRemoved;
        foreach (Card card in DeckManager.Instance.PlayerModifierHand.Cards)
        {
            OnCardRemoved(card);
        }
    }

    private void OnCardAdded(Card a_card)
    {
        ModifierCard card = a_card as ModifierCard;
        if (card != null && card.Type == m_modifierType)
        {
            OnTrigger();
            Player.Instance.MaxHealth.AddOffset(m_maxHealth);
        }
    }

    private void OnCardRemoved(Card a_card)
    {
        ModifierCard card = a_card as ModifierCard;
        if (card != null && card.Type == m_modifierType)
        {
            OnTrigger();
            Player.Instance.MaxHealth.RemoveOffset(m_maxHealth);
        }
    }
}
