/*
 * Container for the encounter area that routes each incoming card through modifier coroutines
 * before it is played. AddToEncounter pushes an EncounterEntry per card onto m_entryStack and runs
 * the attached modifiers, then the external ones. Each modifier may swap the entry's card or drop
 * it. HandleCard then deals or zooms each surviving card, and the entries pop off the stack as
 * their cards finish. Only the last encounter card in the container stays visible. The zoom
 * callbacks activate a card on confirm, or send it to the reserve or discard deck on cancel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EncounterContainer : CardContainer
{
    /// <summary>
    /// Mutable slot holding the card that will finally be handled. Modifiers replace its card, or
    /// the entry is dropped.
    /// </summary>
    [Serializable]
    public class EncounterEntry
    {
        public Card card;
    }

    /// <summary>
    /// Exchange object for one modifier call. inCard is the current card, and sourceContainer is
    /// where it came from, or the type's source container if it sat in a discard pile. The modifier
    /// puts its result in outEncounterEntry.card, or sets outEncounterEntry to null to drop the
    /// card.
    /// </summary>
    [Serializable]
    public class ModifierData
    {
        public Card inCard;
        public EncounterEntry outEncounterEntry;
        public CardContainer sourceContainer;
    }

    public delegate IEnumerator OnAddCardToEncounterHandler(ModifierData a_modifierData);
    public delegate IEnumerator OnAddSetToEncounterHandler(ModifierData[] a_modifierData);

    [SerializeField]
    private string m_changeEncounterFlightPath;

    /// <summary>
    /// Entries in progress. Nested AddToEncounter calls push above outer ones, and HandleCard waits
    /// until its card's entry is on top.
    /// </summary>
    private List<EncounterEntry> m_entryStack = new List<EncounterEntry>();
    private List<OnAddCardToEncounterHandler> m_onAddCardToEncounterModifiers = new List<OnAddCardToEncounterHandler>();
    private List<OnAddSetToEncounterHandler> m_onAddSetToEncounterModifiers = new List<OnAddSetToEncounterHandler>();

    public List<OnAddCardToEncounterHandler> OnAddCardToEncounterModifiers
    {
        get { return m_onAddCardToEncounterModifiers; }
        set { m_onAddCardToEncounterModifiers = value; }
    }

    public List<OnAddSetToEncounterHandler> OnAddSetToEncounterModifiers
    {
        get { return m_onAddSetToEncounterModifiers; }
        set { m_onAddSetToEncounterModifiers = value; }
    }

    /// <summary>
    /// Last card in m_cards whose runtime type is EncounterCard, or null when there is none.
    /// </summary>
    public EncounterCard TopEncounterCard
    {
        get
        {
            if (m_cards.Count == 0)
                return null;

            Card card = m_cards.LastOrDefault(c => typeof(EncounterCard).IsAssignableFrom(c.GetType()));
            if (card == null)
                return null;

            return card as EncounterCard;
        }
    }

    protected override void OnCardAdded(Card a_card)
    {
        base.OnCardAdded(a_card);

        // Hides every encounter card except the topmost one. Cards of other types keep their
        // visibility.
        foreach (Card card in m_cards)
        {
            if (typeof(EncounterCard).IsAssignableFrom(card.GetType()))
            {
                if (card != TopEncounterCard)
                    card.Hide();
                else
                    card.Show();
            }
        }
    }

    public override void RemoveCard(Card a_card)
    {
        base.RemoveCard(a_card);
        // Shown again on leaving, since OnCardAdded may have hidden it.
        a_card.Show();
    }

    public IEnumerator AddToEncounter(Card a_card, bool a_bypassAttachedModifiers, List<OnAddCardToEncounterHandler> a_externalModifiers = null)
    {
        EncounterEntry entry = new EncounterEntry();
        entry.card = a_card;

        // Pushed before the modifiers run, so any AddToEncounter started from a modifier stacks
        // above this entry.
        m_entryStack.Add(entry);

        if (!a_bypassAttachedModifiers && m_onAddCardToEncounterModifiers.Count > 0)
        {
            yield return StartCoroutine(ApplyModifiers(a_card, entry, m_onAddCardToEncounterModifiers));
        }

        // External modifiers act on the card the attached ones left, and are skipped if that card
        // was dropped.
        if (entry.card != null && a_externalModifiers != null && a_externalModifiers.Count > 0)
        {
            yield return StartCoroutine(ApplyModifiers(entry.card, entry, a_externalModifiers));
        }

        if (entry.card != null)
        {
            yield return StartCoroutine(HandleCard(entry.card));
        }

        // Pops the top entry, which belongs to this call once any nested calls have popped their
        // own.
        m_entryStack.RemoveAt(m_entryStack.Count - 1);
    }

    public IEnumerator AddToEncounter(List<Card> a_cards, bool a_bypassAttachedModifiers, List<OnAddSetToEncounterHandler> a_externalModifiers = null)
    {
        EncounterEntry[] entries = new EncounterEntry[a_cards.Count];
        for (int i = 0; i < entries.Length; i++)
        {
            entries[i] = new EncounterEntry();
            entries[i].card = a_cards[i];
        }

        // Pushed in reverse so entries[0] ends on top, matching the order in which the play loop
        // handles them. For example, cards A, B, C stack C, B, A from bottom to top.
        for (int i = entries.Length - 1; i >= 0; i--)
        {
            m_entryStack.Add(entries[i]);
        }

        if (!a_bypassAttachedModifiers && m_onAddSetToEncounterModifiers.Count > 0)
        {
            yield return StartCoroutine(ApplyModifiersToSet(a_cards, entries, m_onAddSetToEncounterModifiers));
        }

        if (a_externalModifiers != null && a_externalModifiers.Count > 0)
        {
            // An entry dropped by the attached modifiers is null in the array, so its card is
            // passed as null.
            yield return StartCoroutine(ApplyModifiersToSet(entries.Select(e => e != null ? e.card : null).ToList(), entries, a_externalModifiers));
        }

        // A dropped entry is not handled, but one stack slot is still popped for it, keeping the
        // stack balanced with the pushes above.
        for (int i = 0; i < entries.Length; i++)
        {
            EncounterEntry entry = entries[i];
            if (entry != null)
            {
                yield return StartCoroutine(HandleCard(entry.card));
            }

            m_entryStack.RemoveAt(m_entryStack.Count - 1);
        }
    }

    private IEnumerator HandleCard(Card a_card)
    {
        DeckManager deckManager = DeckManager.Instance;
        CardManager cardManager = CardManager.Instance;

        // The card is recorded as seen before any handling starts.
        Player.Instance.CardSet.SeeCard(a_card);

        if (a_card is EncounterCard)
        {
            string oldFlightPath = CardPositionFlightPath;
            // The alternate flight path is used only when an encounter card is already present.
            // The previous path is put back after the transitions finish.
            if (m_cards.Any(c => typeof(EncounterCard).IsAssignableFrom(c.GetType())))
            {
                CardPositionFlightPath = m_changeEncounterFlightPath;
            }
            cardManager.DealCard(a_card.Container, this, a_card);
            yield return StartCoroutine(WaitForCardTransitions());
            CardPositionFlightPath = oldFlightPath;
        }
        else if (a_card is MonsterCard)
        {
            // A monster already in this container is not dealt again.
            if (a_card.Container != this)
            {
                string oldFlightPath = CardPositionFlightPath;
                CardPositionFlightPath = cardManager.DrawCardEventResultFlightPath;

                cardManager.DealCard(a_card.Container, this, a_card);

                yield return StartCoroutine(deckManager.WaitForZoomChoices());
                yield return StartCoroutine(a_card.MotionController.WaitForAnimation());
                
                CardPositionFlightPath = oldFlightPath;
            }
        }
        else
        {
            // A card from elsewhere is zoomed so a choice can be made. One already here goes
            // straight to activation.
            if (a_card.Container != this)
            {
                deckManager.ZoomContainer.ZoomCard(a_card, a_card.Container, AddToEncounter_OnZoomContinue, null);
            }
            else
            {
                AddToEncounter_OnZoomContinue(a_card);
            }

            yield return StartCoroutine(deckManager.WaitForZoomChoices());
            yield return StartCoroutine(a_card.MotionController.WaitForAnimation());

            // Waits frames until this card's entry is on top of m_entryStack, so any
            // AddToEncounter started during activation finishes first.
            while (m_entryStack.Last().card != a_card)
            {
                yield return null;
            }
        }
    }

    private IEnumerator ApplyModifiers(Card a_card, EncounterEntry a_entry, List<OnAddCardToEncounterHandler> a_modifiers)
    {
        // For a card in a discard pile, the modifiers are told the type's source container
        // instead.
        CardContainer sourceContainer = a_card.Container;
        if (DeckManager.Instance.IsDiscardContainer(sourceContainer))
        {
            sourceContainer = CardUtils.GetSourceContainer(a_card.CardType);
        }

        ModifierData modifierData = new ModifierData();
        modifierData.sourceContainer = sourceContainer;
        if (a_modifiers != null)
        {
            foreach (OnAddCardToEncounterHandler modifier in a_modifiers)
            {
                // Each modifier sees the card produced by the previous one. A fresh
                // outEncounterEntry per modifier makes its card start null.
                modifierData.inCard = a_entry.card;
                modifierData.outEncounterEntry = new EncounterEntry();

                yield return StartCoroutine(modifier(modifierData));

                // Waits frames until the modifier supplies a card. Setting outEncounterEntry to
                // null ends the wait and drops the card.
                while (modifierData.outEncounterEntry != null && modifierData.outEncounterEntry.card == null)
                    yield return null;

                if (modifierData.outEncounterEntry != null)
                {
                    a_entry.card = modifierData.outEncounterEntry.card;
                }
                else
                {
                    a_entry.card = null;
                }
            }
        }
    }

    private IEnumerator ApplyModifiersToSet(List<Card> a_cards, EncounterEntry[] a_entries, List<OnAddSetToEncounterHandler> a_modifiers)
    {
        if (a_modifiers != null)
        {
            // The source containers are computed once from where each card sat at the start, and
            // reused for every modifier.
            ModifierData[] modifierData = new ModifierData[a_entries.Length];
            for (int i = 0; i < modifierData.Length; i++)
            {
                if (a_entries[i] != null)
                {
                    Card card = a_entries[i].card;
                    CardContainer sourceContainer = card.Container;
                    if (DeckManager.Instance.IsDiscardContainer(sourceContainer))
                    {
                        sourceContainer = CardUtils.GetSourceContainer(card.CardType);
                    }

                    modifierData[i] = new ModifierData();
                    modifierData[i].sourceContainer = sourceContainer;
                }
                else
                {
                    modifierData[i] = new ModifierData();
                }
            }

            foreach (OnAddSetToEncounterHandler modifier in a_modifiers)
            {

                for (int i = 0; i < modifierData.Length; i++)
                {
                    // Dropped entries get null for both inCard and outEncounterEntry, so the
                    // modifier can tell them apart from live ones.
                    if (a_entries[i] != null)
                    {
                        modifierData[i].inCard = a_entries[i].card;
                        modifierData[i].outEncounterEntry = new EncounterEntry();
                    }
                    else
                    {
                        modifierData[i].inCard = null;
                        modifierData[i].outEncounterEntry = null;
                    }
                }

                yield return StartCoroutine(modifier(modifierData));

                // The next modifier does not start until every live slot has received a card or
                // been dropped.
                foreach (ModifierData data in modifierData)
                {
                    while (data.outEncounterEntry != null && data.outEncounterEntry.card == null)
                        yield return null;
                }

                for (int i = 0; i < a_entries.Length; i++)
                {
                    if (modifierData[i].outEncounterEntry != null)
                    {
                        a_entries[i].card = modifierData[i].outEncounterEntry.card;
                    }
                    else
                    {
                        // Nulling the array slot drops the entry, so later modifiers and the play
                        // loop skip it.
                        a_entries[i] = null;
                    }
                }
            }
        }
    }

    private void AddToEncounter_OnZoomContinue(Card a_card)
    {
        UISelectionManager.Instance.SetSelectableGroup(null, false, true);
        UISelectionManager.Instance.SetUICameraSelectedObject(null);

        // Confirming activates the card, and cancelling hands it to AddToEncounter_OnZoomCancel.
        a_card.ZoomActivate(c => { a_card.Activate(); }, c => AddToEncounter_OnZoomCancel(c));
    }

    private void AddToEncounter_OnZoomCancel(Card a_card)
    {
        UISelectionManager.Instance.SetSelectableGroup(null, false, true);
        UISelectionManager.Instance.SetUICameraSelectedObject(null);

        // Cancelled equipment goes to the reserve deck, and every other card goes to its discard
        // deck.
        CardContainer targetContainer = null;
        if (typeof(EquipmentCard).IsAssignableFrom(a_card.GetType()))
        {
            targetContainer = DeckManager.Instance.ReserveDeck;
        }
        else
        {
            targetContainer = DeckManager.Instance.GetDiscardDeck(a_card);
        }

        CardManager.Instance.DealCard(a_card.Container, targetContainer, a_card);
    }

    private void ClearEncounter()
    {
        // Deals TopCard to its discard deck each pass, relying on DealCard removing it from
        // m_cards.
        while (m_cards.Count > 0)
        {
            CardManager.Instance.DealCard(this, DeckManager.Instance.GetDiscardDeck(TopCard));
        }
    }
}
