/*
 * When the map starts filling a layout, shows the top card of the blessing or curse deck zoomed.
 * Once the player continues, the card is dealt into the player's modifier hand. The coroutine
 * stays active until the deck manager's zoom choices finish.
 */
using UnityEngine;
using System.Collections;

public class DrawModifierOnNewMapMetaModifier : MetaModifier 
{
    [SerializeField] private ModifierCard.ModifierType m_type;

    public override void Apply()
    {
        Map.Instance.OnFillMapLayoutBegin.Add(OnFillMapLayoutBegin);
    }

    public override void Revert()
    {
        Map.Instance.OnFillMapLayoutBegin.Remove(OnFillMapLayoutBegin);
    }

    private IEnumerator OnFillMapLayoutBegin(MapLayout a_layout)
    {
        OnTrigger();
        CardContainer sourceContainer = GetSource(m_type);
        Card card = sourceContainer.TopCard;

        DeckManager.Instance.ZoomContainer.ZoomCard(card, card.Container, OnUnzoom, null);
        yield return StartCoroutine(DeckManager.Instance.WaitForZoomChoices());
    }

    private CardContainer GetSource(ModifierCard.ModifierType a_type)
    {
        switch (a_type)
        {
            case ModifierCard.ModifierType.Blessing:
                return DeckManager.Instance.BlessingDeck;
            case ModifierCard.ModifierType.Curse:
                return DeckManager.Instance.CurseDeck;
        }

        // Other modifier types give null.
        return null;
    }

    private void OnUnzoom(Card a_card)
    {
        CardManager.Instance.DealCard(a_card.Container, DeckManager.Instance.PlayerModifierHand, a_card);
    }
}
