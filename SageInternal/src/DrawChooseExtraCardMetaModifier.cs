/*
 * Offers a choice when a card of the configured type is about to join the encounter: the incoming
 * card plus m_numExtraCards more from the same source are laid out, and the one the player
 * confirms becomes the encounter card. The coroutine saves the target entry in m_encounterEntry
 * and then waits on m_ready, which only OnZoomActivate sets after dealing the chosen card.
 * Choosing runs OnCardChoiceClicked, then OnZoomContinue, then OnZoomActivate, while OnZoomCancel
 * returns the card to the choice row. Because these fields hold a single value, one choice can be
 * pending at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class DrawChooseExtraCardMetaModifier : MetaModifier 
{
    [SerializeField] private CardType m_cardType = CardType.Supply;
    [SerializeField] private int m_numExtraCards;

    private EncounterContainer.EncounterEntry m_encounterEntry;
    private bool m_ready;

    public override void Apply()
    {
        DeckManager.Instance.EncounterContainer.OnAddCardToEncounterModifiers.Add(OnAddToEncounter);
    }

    public override void Revert()
    {
        DeckManager.Instance.EncounterContainer.OnAddCardToEncounterModifiers.Remove(OnAddToEncounter);
    }

    private IEnumerator OnAddToEncounter(EncounterContainer.ModifierData a_modifierData)
    {
        // Reset on every call so a flag left from an earlier choice cannot end this wait early.
        m_ready = false;
        // The size check counts all cards in the source container, whatever their type.
        if (CheckValidFromContainer(m_cardType, a_modifierData.sourceContainer) && a_modifierData.inCard.CardType == m_cardType && a_modifierData.sourceContainer.Cards.Count >= m_numExtraCards)
        {
            OnTrigger();
            m_encounterEntry = a_modifierData.outEncounterEntry;
            List<Card> choiceCards = new List<Card>();
            choiceCards.Add(a_modifierData.inCard);

            CardChoiceContainer choiceContainer = DeckManager.Instance.CardChoiceContainer;
            // With m_numExtraCards 2 the player sees three cards. Each draw excludes cards already
            // in the list, so the options are distinct.
            for (int i = 0; i < m_numExtraCards; ++i)
            {
                choiceCards.Add(CardManager.Instance.GetCardFromDeck(a_modifierData.sourceContainer, c => !choiceCards.Contains(c) && c.CardType == m_cardType).Card);
            }

            CardChoiceContainer.CardChoiceData choiceData = new CardChoiceContainer.CardChoiceData()
            {
                text = "MENU_CHOOSE_CARD_TO_KEEP",
                sourceContainer = a_modifierData.sourceContainer,
                cards = choiceCards,
                continueAction = OnCardChoiceClicked,
            };

            yield return StartCoroutine(choiceContainer.SetupChoice(choiceData, true));
            yield return StartCoroutine(DeckManager.Instance.WaitForZoomChoices());
            // Waiting on m_ready covers the delays inside OnZoomActivate, which finishes after the
            // zoom choices end.
            while (!m_ready)
                yield return null;
        }
        else
        {
            a_modifierData.outEncounterEntry.card = a_modifierData.inCard;
        }
    }

    private bool CheckValidFromContainer(CardType a_cardType, CardContainer a_fromContainer)
    {
        DeckManager deckManager = DeckManager.Instance;

        // Same acceptance rule as in the single-card check: the type's discard deck, or its own
        // draw deck.
        if (a_fromContainer == deckManager.GetDiscardDeck(a_cardType))
            return true;

        switch (a_cardType)
        {
            case CardType.Encounter:
                return a_fromContainer == deckManager.EncounterDeck;
            case CardType.Monster:
                return a_fromContainer == deckManager.MonsterDeck;
            case CardType.Equipment:
                return a_fromContainer == deckManager.EquipmentDeck;
            case CardType.Supply:
                return a_fromContainer == deckManager.SupplyDeck;
            case CardType.Pain:
                return a_fromContainer == deckManager.PainDeck;
            case CardType.Blessing:
                return a_fromContainer == deckManager.BlessingDeck;
            case CardType.Curse:
                return a_fromContainer == deckManager.CurseDeck;
            default:
                return false;
        }
    }

    private void OnCardChoiceClicked(Card a_card)
    {
        // The choice container is passed as the card's origin for the zoom view.
        DeckManager.Instance.ZoomContainer.ZoomCard(a_card, DeckManager.Instance.CardChoiceContainer, OnZoomContinue, OnZoomCancel);
    }

    private void OnZoomContinue(Card a_card)
    {
        // Confirming starts OnZoomActivate as a coroutine on this modifier; declining goes back
        // through OnZoomCancel.
        a_card.ZoomActivate(c => StartCoroutine(OnZoomActivate(c)), OnZoomCancel);
    }

    private void OnZoomCancel(Card a_card)
    {
        // Puts the card back at the index it was taken from and hands selection back to the choice
        // row so the player can pick again.
        CardManager.Instance.DealCard(DeckManager.Instance.ZoomContainer, DeckManager.Instance.CardChoiceContainer, a_card, DeckManager.Instance.CardChoiceContainer.LastRemovedIndex);
        UISelectionManager.Instance.UnlockGroup();
        UISelectionManager.Instance.SetSelectableGroup(DeckManager.Instance.CardChoiceContainer.SelectableGroup, true, true);
    }

    private IEnumerator OnZoomActivate(Card a_card)
    {
        // The choice view closes first. The pauses of 1 and 0.15 seconds give the cards time to
        // move before the entry is filled.
        DeckManager.Instance.CardChoiceContainer.EndChoice();
        yield return new WaitForSeconds(1f);
        CardManager.Instance.DealCard(a_card.Container, DeckManager.Instance.EncounterContainer);
        yield return new WaitForSeconds(0.15f);
        // Setting m_ready releases the wait in OnAddToEncounter.
        m_ready = true;
        m_encounterEntry.card = a_card;
        UISelectionManager.Instance.UnlockGroup();
    }
}
