using UnityEngine;

/// <summary>
/// Event result that adds a card to a spice slot.
/// </summary>
public class SpiceCardEventResult : SpiceEventResult
{
    /// <summary>
    /// This choice sets both the deck drawn from and the card type filter, and the two must stay
    /// paired.
    /// </summary>
    public enum AvaiableCardType { Supply, Equipment, Pain }

    [SerializeField] private AvaiableCardType m_cardType = AvaiableCardType.Supply;
    [SerializeField] private bool m_previewCard = false;


    /// <summary>
    /// Apply result.
    /// </summary>
    public override void Apply()
    {
        MapLayoutSlot targetSlot = GetTargetSlot();

        //Look for card in the appropriate deck
        var cardDrawn = CardManager.Instance.GetCardFromDeck(GetFromContainer(), c => c.CardType == GetCardType());


        // Add to a discovered tile
        if (m_previewCard)
        {
            // With a preview, placement and base.Apply wait until the player dismisses the zoomed
            // card.
            DeckManager.Instance.ZoomContainer.ZoomCard(cardDrawn.Card, cardDrawn.Card.Container, (c) => OnUnzoom(c, targetSlot));
        }
        else
        {
            OnUnzoom(cardDrawn.Card, targetSlot);
        }
    }

    /// <summary>
    /// When card is unzoomed - place it on the map.
    /// </summary>
    private void OnUnzoom(Card a_card, MapLayoutSlot a_targetSlot)
    {
        // base.Apply runs only after the card has been dealt beneath the slot's card.
        CardManager.Instance.DealCard(a_card.Container, a_targetSlot, a_card, 0);

        base.Apply();
    }

    /// <summary>
    /// Get Deck to draw card From
    /// </summary>
    private CardContainer GetFromContainer()
    {
        // based on the type of card we are taking from - need to get to card container
        switch (m_cardType)
        {
            case AvaiableCardType.Supply:
                return DeckManager.Instance.SupplyDeck;
            case AvaiableCardType.Equipment:
                return DeckManager.Instance.EquipmentDeck;
            case AvaiableCardType.Pain:
                return DeckManager.Instance.PainDeck;
            default:
                return null;
        }
    }

    /// <summary>
    /// Get CardType to draw
    /// </summary>
    private CardType GetCardType()
    {
        switch (m_cardType)
        {
            case AvaiableCardType.Supply:
                return CardType.Supply;
            case AvaiableCardType.Equipment:
                return CardType.Equipment;
            case AvaiableCardType.Pain:
                return CardType.Pain;
            default:
                return CardType.Supply;
        }
    }

    /// <summary>
    /// Check Requirements
    /// </summary>
    public override string CheckRequirements(Domain.Model.Data.ProfileData a_profileData
        , CardManager a_cardManager)
    {
        string result = string.Empty;
        return result;
    }
}
