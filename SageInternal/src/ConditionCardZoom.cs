/*
 * Tests the top card of the deck manager's zoom container. The card must pass the shared
 * ConditionCard filters and, when m_origin.Check is set, must have come from the chosen origin.
 * Each origin is judged by card type and by the container recorded in LastContainer. Five origins
 * accept their own deck or a shared container: the card's discard deck, the card choice container
 * or the offscreen container. Encounter accepts only a map layout slot, and Dealer only the dealer
 * deck.
 */
using System;
using UnityEngine;

public class ConditionCardZoom : ConditionCard
{
    [SerializeField]
    private CheckOrigin m_origin;

    [Serializable]
    public class CheckOrigin
    {
        public bool Check;
        public CardOrigin Origin;
    }

    public enum CardOrigin
    {
        Encounter,
        Equipment,
        Blessing,
        Curse,
        Gain,
        Pain,
        Dealer
    }

    protected override bool Check()
    {
        // An empty zoom container means nothing is being zoomed, so the check fails before any
        // filter runs.
        Card card = DeckManager.Instance.ZoomContainer.TopCard;
        if (card == null)
        {
            return false;
        }

        if (!Check(card))
        {
            return false;
        }

        // Should we zoom from a specific origins
        if (m_origin.Check)
        {
            // The origin result replaces the final true. A card that passes the filters still
            // fails if it came from any other origin.
            switch (m_origin.Origin)
            {
            case CardOrigin.Encounter:
                return CheckEncounter(card);
            case CardOrigin.Equipment:
                return CheckEquipment(card);
            case CardOrigin.Blessing:
                return CheckBlessing(card);
            case CardOrigin.Curse:
                return CheckCurse(card);
            case CardOrigin.Gain:
                return CheckGain(card);
            case CardOrigin.Pain:
                return CheckPain(card);
            case CardOrigin.Dealer:
                return CheckDealer(card);
            default:
                throw new NotImplementedException();
            }
        }

        return true;
    }

    private bool CheckEncounter(Card a_card)
    {
        // Unlike the deck-based origins, Encounter accepts no deck and no shared container.
        if (a_card.CardType != CardType.Encounter)
        {
            return false;
        }

        // Check encounter is in a map slot container (choosing)
        return a_card.LastContainer.Container is MapLayoutSlot;
    }

    private bool CheckEquipment(Card a_card)
    {
        if (a_card.CardType != CardType.Equipment)
        {
            return false;
        }

        // Check equipment is in equipment deck or other containers (choosing,discard)
        CardContainer container = a_card.LastContainer.Container;
        // An equipment card last held by the equipment deck, its discard deck, the card choice
        // container or the offscreen container passes. One last held by a map slot fails.
        return (container == DeckManager.Instance.EquipmentDeck) || CheckSharedContainers(container, a_card);
    }

    private bool CheckBlessing(Card a_card)
    {
        if (a_card.CardType != CardType.Blessing)
        {
            return false;
        }

        // Check blessing is in blessing deck or other containers (choosing,discard)
        CardContainer container = a_card.LastContainer.Container;
        return (container == DeckManager.Instance.BlessingDeck) || CheckSharedContainers(container, a_card);
    }

    private bool CheckCurse(Card a_card)
    {
        if (a_card.CardType != CardType.Curse)
        {
            return false;
        }

        // Check curse is in curse deck or other containers (choosing,discard)
        CardContainer container = a_card.LastContainer.Container;
        return (container == DeckManager.Instance.CurseDeck) || CheckSharedContainers(container, a_card);
    }

    private bool CheckGain(Card a_card)
    {
        // The Gain origin matches Supply cards, taken from the supply deck or a shared container.
        if (a_card.CardType != CardType.Supply)
        {
            return false;
        }

        // Check gain is in supply deck or other containers (choosing,discard)
        CardContainer container = a_card.LastContainer.Container;
        return (container == DeckManager.Instance.SupplyDeck) || CheckSharedContainers(container, a_card);
    }

    private bool CheckPain(Card a_card)
    {
        if (a_card.CardType != CardType.Pain)
        {
            return false;
        }

        // Check pain is in pain deck or other containers (choosing,discard)
        CardContainer container = a_card.LastContainer.Container;
        return (container == DeckManager.Instance.PainDeck) || CheckSharedContainers(container, a_card);
    }

    private bool CheckDealer(Card a_card)
    {
        // The Dealer origin also requires an Encounter card but, unlike the Encounter origin,
        // accepts only the dealer deck and no shared containers.
        if (a_card.CardType != CardType.Encounter)
        {
            return false;
        }

        // Check dealer is in dealer deck
        CardContainer container = a_card.LastContainer.Container;
        return (container == DeckManager.Instance.DealerDeck);
    }

    private bool CheckSharedContainers(CardContainer a_container, Card a_card)
    {
        DeckManager deckManager = DeckManager.Instance;
        // The discard deck is looked up per card, so which discard container counts depends on the
        // card being checked.
        return (a_container == deckManager.GetDiscardDeck(a_card)) ||
               (a_container == deckManager.CardChoiceContainer) ||
               (a_container == deckManager.OffscreenContainer);
    }
}
