/*
 * Each time a curse card leaves the player's modifier hand, applies every event result on this
 * modifier's own card; removed blessings do nothing.
 */
using UnityEngine;

public class NegativeAuraMetaModifier : MetaModifier
{
    public override void Apply()
    {
        DeckManager.Instance.PlayerModifierHand.OnModifierCardRemoved += OnCardRemoved;
    }

    public override void Revert()
    {
        DeckManager.Instance.PlayerModifierHand.OnModifierCardRemoved -= OnCardRemoved;
    }

    private void OnCardRemoved(Card a_card)
    {
        ModifierCard card = a_card as ModifierCard;
        if (card != null && card.Type == ModifierCard.ModifierType.Curse)
        {
            OnTrigger();
            foreach (EncounterEventResult eventResult in Card.EventResults)
            {
                eventResult.Apply();
            }
        }
    }
}
