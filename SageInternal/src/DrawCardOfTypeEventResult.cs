/*
 * Draws one card for each entry in a configured list of card types, in list order. Apply copies
 * the list into a queue. Each read of NextDrawCardInfo dequeues one type, picks that type's deck
 * and asks the card manager for a matching card not yet drawn in this Apply. The same list drives
 * the instruction text, which groups entries by type, and the requirement check, which compares
 * per-type counts with the profile's card set.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

public class DrawCardOfTypeEventResult : DrawCardEventResult
{
    /// <summary>
    /// Order matters: cards are drawn in this order, and the instruction text lists types in order
    /// of first appearance.
    /// </summary>
    [SerializeField]
    private List<CardType> m_requiredCardTypes = new List<CardType>();

    // Not serialized, used at runtime.
    private Queue<CardType> m_cardTypeQueue = new Queue<CardType>();

    public DrawCardOfTypeEventResult()
        : base()
    {
    }

    protected override DrawCardInfo NextDrawCardInfo
    {
        get { return GetNextDrawCardInfo(); }
    }

    protected override bool IsRandom
    {
        get
        {
            return true;
        }
    }

    protected override bool IsSet
    {
        // True only for two or more entries that are all the same type, for example three Monster
        // entries. A single entry, or Monster with Equipment, is drawn card by card.
        get { return m_requiredCardTypes.Count > 1 && m_requiredCardTypes.Count(t => t == m_requiredCardTypes[0]) == m_requiredCardTypes.Count; }
    }

    protected override bool ShowCardsDrawing
    {
        get { return false; }
    }
    
    public override string LocalisedInstructionText
    {
        get
        {
            string text = string.Empty;

            List<CardType> requiredCardTypes = new List<CardType>(m_requiredCardTypes);
            // Each pass takes the first remaining type, removes all its entries and writes one
            // line with their count. For Monster, Equipment, Monster this gives a Monster line
            // with count 2 and the plural name, then an Equipment line with count 1.
            while (requiredCardTypes.Count > 0)
            {
                CardType cardType = requiredCardTypes[0];
                string instruction = string.Empty;
                // Encounter and Equipment share one localisation key, and every other type uses
                // the second.
                switch (cardType)
                {
                    case CardType.Encounter:
                    case CardType.Equipment:
                        instruction = "ENCOUNTER_INSTRUCTIONS_DRAW_CARD_OF_TYPE_1";
                        break;
                    default:
                        instruction = "ENCOUNTER_INSTRUCTIONS_DRAW_CARD_OF_TYPE_2";
                        break;
                }
                
                int count = requiredCardTypes.RemoveAll(t => t == cardType);
                text += UIUtils.GetString(instruction, count, UIUtils.GetString(CardUtils.GetCardTypeString(cardType, count > 1)));

                // Lines are separated by newlines, with none after the last line.
                if (requiredCardTypes.Count != 0)
                {
                    text += "\n";
                }
            }

            return text;
        }
    }

    public override void Apply()
    {
        foreach (CardType cardType in m_requiredCardTypes)
        {
            m_cardTypeQueue.Enqueue(cardType);
        }

        // Also cleared in the base Apply, so the used list is empty before the first draw either
        // way.
        m_usedCards.Clear();

        base.Apply();
    }

    private DrawCardInfo GetNextDrawCardInfo()
    {
        DrawCardInfo drawCardInfo = null;

        // An empty queue, an unlisted type or no matching card gives null, which ends the base
        // draw loop.
        if (m_cardTypeQueue.Count > 0)
        {
            CardType cardType = m_cardTypeQueue.Dequeue();
            CardContainer sourceContainer = GetSourceContainer(cardType);

            switch (cardType)
            {
                case CardType.Encounter:
                    // Each filter checks the card's runtime type, and for fortune or modifier
                    // cards its subtype. It also excludes cards already drawn in this Apply, so
                    // repeated types draw different cards.
                    drawCardInfo = CardManager.Instance.GetCardFromDeck(sourceContainer, c => typeof(EncounterCard).IsAssignableFrom(c.GetType()) && !m_usedCards.Contains(c));
                    break;
                case CardType.Monster:
                    drawCardInfo = CardManager.Instance.GetCardFromDeck(sourceContainer, c => typeof(MonsterCard).IsAssignableFrom(c.GetType()) && !m_usedCards.Contains(c));
                    break;
                case CardType.Equipment:
                    drawCardInfo = CardManager.Instance.GetCardFromDeck(sourceContainer, c => typeof(EquipmentCard).IsAssignableFrom(c.GetType()) && !m_usedCards.Contains(c));
                    break;
                case CardType.Supply:
                    drawCardInfo = CardManager.Instance.GetCardFromDeck(sourceContainer, c => typeof(FortuneCard).IsAssignableFrom(c.GetType()) && (c as FortuneCard).Type == FortuneCard.FortuneType.Supply && !m_usedCards.Contains(c));
                    break;
                case CardType.Pain:
                    drawCardInfo = CardManager.Instance.GetCardFromDeck(sourceContainer, c => typeof(FortuneCard).IsAssignableFrom(c.GetType()) && (c as FortuneCard).Type == FortuneCard.FortuneType.Pain && !m_usedCards.Contains(c));
                    break;
                case CardType.Blessing:
                    drawCardInfo = CardManager.Instance.GetCardFromDeck(sourceContainer, c => typeof(ModifierCard).IsAssignableFrom(c.GetType()) && (c as ModifierCard).Type == ModifierCard.ModifierType.Blessing && !m_usedCards.Contains(c));
                    break;
                case CardType.Curse:
                    drawCardInfo = CardManager.Instance.GetCardFromDeck(sourceContainer, c => typeof(ModifierCard).IsAssignableFrom(c.GetType()) && (c as ModifierCard).Type == ModifierCard.ModifierType.Curse && !m_usedCards.Contains(c));
                    break;
                default:
                    break;
            }
        }

        if (drawCardInfo != null)
        {
            m_usedCards.Add(drawCardInfo.Card);
        }

        return drawCardInfo;
    }
    
    public override string CheckRequirements(Domain.Model.Data.ProfileData a_profileData, CardManager a_cardManager)
    {
        string errorResult = string.Empty;

        // Supply and Pain entries are not counted, so they are never checked against the card set.
        int encounterCount  = m_requiredCardTypes.Where(t => t == CardType.Encounter).Count();
        int monsterCount    = m_requiredCardTypes.Where(t => t == CardType.Monster).Count();
        int equipmentCount  = m_requiredCardTypes.Where(t => t == CardType.Equipment).Count();
        int blessingCount   = m_requiredCardTypes.Where(t => t == CardType.Blessing).Count();
        int curseCount      = m_requiredCardTypes.Where(t => t == CardType.Curse).Count();
        
        // Each shortfall appends its own message. For example, two Curse entries with one curse in
        // the set add only the curses message.
        if (encounterCount > a_cardManager.GetCardsFromCardSetData<EncounterCard>(a_profileData.CardSetData, null).Count)
        {
            errorResult += "Not enough Encounters Cards in the CardSet. ";
        }

        if (monsterCount > a_cardManager.GetCardsFromCardSetData<MonsterCard>(a_profileData.CardSetData, null).Count)
        {
            errorResult += "Not enough Monster Cards in the CardSet. ";
        }

        if (equipmentCount > a_cardManager.GetCardsFromCardSetData<EquipmentCard>(a_profileData.CardSetData, null).Count)
        {
            errorResult += "Not enough Equipment in the CardSet. ";
        }
        
        if (blessingCount > a_cardManager.GetCardsFromCardSetData<ModifierCard>(a_profileData.CardSetData, c => (c as ModifierCard).Type == ModifierCard.ModifierType.Blessing).Count)
        {
            errorResult += "Not enough Blessings in the CardSet. ";
        }

        if (curseCount > a_cardManager.GetCardsFromCardSetData<ModifierCard>(a_profileData.CardSetData, c => (c as ModifierCard).Type == ModifierCard.ModifierType.Curse).Count)
        {
            errorResult += "Not enough Curses in the CardSet. ";
        }

        return errorResult;
    }
}
