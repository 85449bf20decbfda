/*
 * Lets the player decide, before a card of the configured type joins the encounter, whether to
 * keep it or swap it for another. Both hooks receive the cards headed for the encounter and must
 * fill outEncounterEntry.card, and cards that do not qualify are passed through unchanged. A
 * single card is shown in the zoom view with keep and discard callbacks. A set is shown in the
 * card choice container and kept or discarded as a whole. Only cards drawn from the type's own
 * draw deck or its discard deck qualify, as checked by CheckValidFromContainer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class DiscardDrawCardsMetaModifier : MetaModifier 
{
    [SerializeField] private CardType m_cardType = CardType.Supply;

    public override void Apply()
    {
        DeckManager.Instance.EncounterContainer.OnAddCardToEncounterModifiers.Add(OnAddCardToEncounter);
        DeckManager.Instance.EncounterContainer.OnAddSetToEncounterModifiers.Add(OnAddCardsToEncounter);
    }

    public override void Revert()
    {
        DeckManager.Instance.EncounterContainer.OnAddCardToEncounterModifiers.Remove(OnAddCardToEncounter);
        DeckManager.Instance.EncounterContainer.OnAddSetToEncounterModifiers.Remove(OnAddCardsToEncounter);
    }

    private IEnumerator OnAddCardToEncounter(EncounterContainer.ModifierData a_modifierData)
    {
        // Both the source and the card's type must match; a card coming from any other container
        // goes straight through.
        if (CheckValidFromContainer(m_cardType, a_modifierData.sourceContainer) && a_modifierData.inCard.CardType == m_cardType)
        {
            OnTrigger();
            DeckManager.Instance.ZoomContainer.ZoomCard(a_modifierData.inCard, a_modifierData.inCard.Container, (c) => KeepCard(a_modifierData), (c) => DiscardCard(a_modifierData));
            // The coroutine stays active until the zoom choice resolves, so the encounter waits
            // for KeepCard or DiscardCard to set the entry.
            yield return StartCoroutine(DeckManager.Instance.WaitForZoomChoices());
        }
        else
        {
            a_modifierData.outEncounterEntry.card = a_modifierData.inCard;
        }
    }

    private IEnumerator OnAddCardsToEncounter(EncounterContainer.ModifierData[] a_modifierData)
    {
        // The set is offered only when every card qualifies; if even one of three cards fails the
        // check, all three pass through untouched.
        if (a_modifierData.Count(d => d.inCard.CardType == m_cardType && CheckValidFromContainer(m_cardType, d.sourceContainer)) == a_modifierData.Length)
        {
            OnTrigger();
            // The source of the first card stands for the whole set.
            CardChoiceContainer.CardChoiceData choiceData = new CardChoiceContainer.CardChoiceData()
            {
                text = "MENU_DISCARD_OR_KEEP_SET",
                sourceContainer = a_modifierData[0].sourceContainer,
                cards = a_modifierData.Select(d => d.inCard).ToList(),
                continueAction = (c) => KeepSet(a_modifierData),
                continueText = "MENU_NAV_KEEP",
                cancelAction = (c) => DiscardSet(a_modifierData),
                cancelText = "MENU_NAV_DISCARD"
            };

            yield return StartCoroutine(DeckManager.Instance.CardChoiceContainer.SetupChoiceSet(choiceData, true));
            // Setup of the choice set is awaited first, then the zoom choices, so the keep or
            // discard action has run before this returns.
            yield return StartCoroutine(DeckManager.Instance.WaitForZoomChoices());
        }
        else
        {
            foreach (EncounterContainer.ModifierData data in a_modifierData)
            {
                data.outEncounterEntry.card = data.inCard;
            }
        }
    }

    private bool CheckValidFromContainer(CardType a_cardType, CardContainer a_fromContainer)
    {
        DeckManager deckManager = DeckManager.Instance;

        // The discard deck for the type is accepted before the per-type draw deck is compared.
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
            // Types without a listed deck never qualify.
            default:
                return false;
        }
    }

    private void KeepCard(EncounterContainer.ModifierData a_modifierData)
    {
        // A null entry is skipped, so nothing is dealt for it.
        if (a_modifierData.outEncounterEntry != null)
        {
            a_modifierData.outEncounterEntry.card = a_modifierData.inCard;
            // The entry is set before the card is moved from wherever it now sits into the
            // encounter container.
            CardManager.Instance.DealCard(a_modifierData.inCard.Container, DeckManager.Instance.EncounterContainer, a_modifierData.inCard);
        }
    }

    private void DiscardCard(EncounterContainer.ModifierData a_modifierData)
    {
        if (a_modifierData.outEncounterEntry != null)
        {
            // Draws a replacement of the same type from the original source container and deals it
            // into the encounter in place of the shown card.
            Card card = CardManager.Instance.GetCardFromDeck(a_modifierData.sourceContainer, c => c.CardType == m_cardType).Card;
            CardManager.Instance.DealCard(card.Container, DeckManager.Instance.EncounterContainer, card);
            a_modifierData.outEncounterEntry.card = card;
        }
    }

    private void KeepSet(EncounterContainer.ModifierData[] a_modifierData)
    {
        // For both keep and discard, the choice view is closed and the selection group unlocked
        // before any per-card work.
        DeckManager.Instance.CardChoiceContainer.EndChoice();
        UISelectionManager.Instance.UnlockGroup();

        foreach (EncounterContainer.ModifierData modifierData in a_modifierData)
        {
            KeepCard(modifierData);
        }
    }

    private void DiscardSet(EncounterContainer.ModifierData[] a_modifierData)
    {
        DeckManager.Instance.CardChoiceContainer.EndChoice();
        UISelectionManager.Instance.UnlockGroup();

        foreach (EncounterContainer.ModifierData modifierData in a_modifierData)
        {
            DiscardCard(modifierData);
        }
    }
}
