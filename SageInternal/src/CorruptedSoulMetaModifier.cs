/*
 * Lowers the player's maximum health by the configured amount each time a curse modifier card
 * reaches the player's modifier hand straight from the zoom container.
 */
using UnityEngine;

public class CorruptedSoulMetaModifier : MetaModifier 
{
    [SerializeField] private float m_maxHealth = -3f;

    public override void Apply()
    {
        DeckManager.Instance.PlayerModifierHand.OnModifierCardAdded += OnCardAdded;
    }

    public override void Revert()
    {
        DeckManager.Instance.PlayerModifierHand.OnModifierCardAdded -= OnCardAdded;
    }

    private void OnCardAdded(Card a_card)
    {
        ModifierCard modiferCard = a_card as ModifierCard;

        // The zoom-container check limits this to curses that came through the zoom view; curses
        // arriving from elsewhere, and non-modifier cards, do not count.
        if (modiferCard != null && modiferCard.Type == ModifierCard.ModifierType.Curse && modiferCard.WasLastContainer(DeckManager.Instance.ZoomContainer))
        {
            OnTrigger();
            // m_maxHealth is added, so its default of -3 lowers maximum health by 3.
            Player.Instance.MaxHealth += m_maxHealth;
        }
    }
}
