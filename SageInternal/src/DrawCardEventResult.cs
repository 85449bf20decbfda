/*
 * Base for results that draw cards into the encounter. Subclasses supply cards through
 * NextDrawCardInfo, where each read pulls a new card and null ends the draw. They also decide
 * whether the draw is a set and whether each card is shown. Apply clears the used list and starts
 * a coroutine that adds the cards to the encounter container, either one at a time or as one
 * batch. base.Apply is called only after every card is placed.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public abstract class DrawCardEventResult : EncounterEventResult
{
    /// <summary>
    /// Each read advances the draw, and null means nothing is left to draw.
    /// </summary>
    protected abstract DrawCardInfo NextDrawCardInfo { get; }
    protected abstract bool IsSet { get; }
    protected abstract bool ShowCardsDrawing { get; } // Should we show each card when Drawing Encounters to replace position with?

    /// <summary>
    /// Cards already drawn during the current Apply. The list is reset at its start so subclasses
    /// can skip cards already taken.
    /// </summary>
    protected List<Card> m_usedCards = new List<Card>();
    /// <summary>
    /// Passed to the encounter container: card modifiers with single cards, set modifiers with a
    /// batched set.
    /// </summary>
    protected List<EncounterContainer.OnAddCardToEncounterHandler> m_cardModifiers = new List<EncounterContainer.OnAddCardToEncounterHandler>();
    protected List<EncounterContainer.OnAddSetToEncounterHandler> m_setModifiers = new List<EncounterContainer.OnAddSetToEncounterHandler>();

    protected DrawCardEventResult()
        : base()
    {
    }
    
    protected virtual bool IsRandom
    { get { return false; } }
    protected virtual bool BypassEncouterModifiers
    { get { return false; } }

    private IEnumerator DrawCards()
    {
        DrawCardInfo nextDrawCardInfo = NextDrawCardInfo;

        // The set path needs the subclass to report a set and the first card to pass DrawAsSet.
        // The first card info read above is reused by either loop, so it is never skipped.
        if (IsSet && DrawAsSet(nextDrawCardInfo))
        {
            List<Card> set = new List<Card>();

            // Drawing also stops early once player health reaches zero or below.
            while (nextDrawCardInfo != null && Player.Instance.Health > 0.0f)
            {
                if (ShowCardsDrawing)
                {
                    yield return StartCoroutine(CardManager.Instance.ShowDrawCard(nextDrawCardInfo));
                }
                set.Add(nextDrawCardInfo.Card);
                nextDrawCardInfo = NextDrawCardInfo;
            }

            // The whole set is added in one call after every card has been drawn.
            IEnumerator addToEncounter = DeckManager.Instance.EncounterContainer.AddToEncounter(set, BypassEncouterModifiers, m_setModifiers);
            while (addToEncounter.MoveNext())
            {
                yield return addToEncounter.Current;
            }
        }
        else
        {
            while (nextDrawCardInfo != null && Player.Instance.Health > 0.0f)
            {
                if (ShowCardsDrawing)
                {
                    yield return StartCoroutine(CardManager.Instance.ShowDrawCard(nextDrawCardInfo));
                }
                
                // Each card is added, and its addition finishes, before the next card is drawn.
                IEnumerator addToEncounter = DeckManager.Instance.EncounterContainer.AddToEncounter(nextDrawCardInfo.Card, BypassEncouterModifiers, m_cardModifiers);
                while (addToEncounter.MoveNext())
                {
                    yield return addToEncounter.Current;
                }
                
                nextDrawCardInfo = NextDrawCardInfo;
            }
        }
        
        base.Apply();
    }

    public override void Apply()
    {
        m_usedCards.Clear();

        StartCoroutine(DrawCards());
    }

    protected virtual CardContainer GetSourceContainer(Card a_card)
    {
        CardContainer container = null;

        // Checks the runtime type against each card class in turn, and the first matching branch
        // wins. A fortune card of neither supply nor pain type gives null, and any other card maps
        // to the offscreen container.
        if (typeof(EncounterCard).IsAssignableFrom(a_card.GetType()))
        {
            container = DeckManager.Instance.EncounterDeck;
        }
        else if (typeof(MonsterCard).IsAssignableFrom(a_card.GetType()))
        {
            container = DeckManager.Instance.MonsterDeck;
        }
        else if (typeof(EquipmentCard).IsAssignableFrom(a_card.GetType()))
        {
            container = DeckManager.Instance.EquipmentDeck;
        }
        else if (typeof(FortuneCard).IsAssignableFrom(a_card.GetType()))
        {
            FortuneCard fortune = a_card as FortuneCard;
            if (fortune.Type == FortuneCard.FortuneType.Supply)
            {
                container = DeckManager.Instance.SupplyDeck;
            }
            else if (fortune.Type == FortuneCard.FortuneType.Pain)
            {
                container = DeckManager.Instance.PainDeck;
            }
        }
        else
        {
            container = DeckManager.Instance.OffscreenContainer;
        }

        return container;
    }

    protected CardContainer GetSourceContainer(CardType a_cardType)
    {
        CardContainer container = null;

        // Card types not listed here return null.
        switch (a_cardType)
        {
            case CardType.Encounter:
                container = DeckManager.Instance.EncounterDeck;
                break;
            case CardType.Monster:
                container = DeckManager.Instance.MonsterDeck;
                break;
            case CardType.Equipment:
                container = DeckManager.Instance.EquipmentDeck;
                break;
            case CardType.Supply:
                container = DeckManager.Instance.SupplyDeck;
                break;
            case CardType.Pain:
                container = DeckManager.Instance.PainDeck;
                break;
            case CardType.Blessing:
                container = DeckManager.Instance.BlessingDeck;
                break;
            case CardType.Curse:
                container = DeckManager.Instance.CurseDeck;
                break;
        }

        return container;
    }

    protected virtual bool DrawAsSet(DrawCardInfo a_firstDrawCardInfo)
    {
        // By default a draw is batched as a set only when its first card is a monster card.
        return a_firstDrawCardInfo != null && a_firstDrawCardInfo.Card != null && a_firstDrawCardInfo.Card is MonsterCard;
    }
}
