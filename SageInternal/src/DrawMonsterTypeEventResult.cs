/*
 * Draws one monster card per configured creature type, in array order. Apply queues every entry of
 * m_creatureTypes and then calls base.Apply. Each read of NextDrawCardInfo dequeues a type and
 * takes an unused MonsterCard from the monster deck that contains that type. CheckRequirements
 * accepts only the nine listed creature types and checks that the profile's card set holds a
 * monster that spawns each one.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class DrawMonsterTypeEventResult : DrawCardEventResult
{
    [SerializeField]
    private CreatureType[] m_creatureTypes;

    /// <summary>
    /// Duplicates in m_creatureTypes are kept, so a type listed twice leads to two draws, each of a
    /// different card.
    /// </summary>
    private Queue<CreatureType> m_creatureTypeQueue = new Queue<CreatureType>();

    protected override DrawCardInfo NextDrawCardInfo
    {
        get { return GetNextDrawCardInfo(); }
    }

    protected override bool IsRandom
    {
        get { return true; }
    }

    protected override bool IsSet
    {
        get { return m_creatureTypes.Length > 1; }
    }

    protected override bool ShowCardsDrawing
    {
        get { return false; }
    }

    public override string LocalisedInstructionText
    {
        // The count and the plural form both come from the number of configured creature types.
        get { return UIUtils.GetString("ENCOUNTER_INSTRUCTIONS_DRAW_MONSTER_TYPE", m_creatureTypes.Length, UIUtils.GetString(CardUtils.GetCardTypeString(CardType.Monster, m_creatureTypes.Length > 1))); }
    }

    public override void Apply()
    {
        foreach (CreatureType creatureType in m_creatureTypes)
        {
            m_creatureTypeQueue.Enqueue(creatureType);
        }

        base.Apply();
    }

    private DrawCardInfo GetNextDrawCardInfo()
    {
        DrawCardInfo drawCardInfo = null;

        if (m_creatureTypeQueue.Count > 0)
        {
            CreatureType creatureType = m_creatureTypeQueue.Dequeue();

            // Cards already drawn by this result are excluded, so repeated types yield distinct
            // cards.
            drawCardInfo = CardManager.Instance.GetCardFromDeck(DeckManager.Instance.MonsterDeck, delegate(Card c) { return typeof(MonsterCard).IsAssignableFrom(c.GetType()) && (c as MonsterCard).ContainsCreatureType(creatureType) && !m_usedCards.Contains(c); });
        }

        if (drawCardInfo != null)
        {
            m_usedCards.Add(drawCardInfo.Card);
        }

        return drawCardInfo;
    }

    public override string CheckRequirements(Domain.Model.Data.ProfileData a_profileData, CardManager a_cardManager)
    {
        string error = string.Empty;
        foreach (CreatureType creatureType in m_creatureTypes)
        {
            // Only these creature types are accepted; any other adds an "Invalid Creature Type"
            // error.
            if (creatureType == CreatureType.Bandit || 
                creatureType == CreatureType.Goblin || 
                creatureType == CreatureType.Lich || 
                creatureType == CreatureType.Lizardman || 
                creatureType == CreatureType.Mage ||
                creatureType == CreatureType.Minotaur ||
                creatureType == CreatureType.Orc ||
                creatureType == CreatureType.Ratman ||
                creatureType == CreatureType.Skeleton
                )
            {
                List<MonsterCard> monsterCards = a_cardManager.GetCardsFromCardSetData<MonsterCard>(a_profileData.CardSetData);
                // A card matches when any of its spawner templates has a prefab whose Controller
                // reports the creature type.
                if (!monsterCards.Any( c => c.AISpawner.Templates.Any( t => t.Prefab.GetComponent<Controller>().CreatureType == creatureType)))
                {
                    error = error + "Can't find any monster cards with creatureType " + creatureType.ToString() + " in Monster Deck. ";
                }
            }
            else
            {
                error = error + "Invalid Creature Type : " + creatureType;
            }
        }

        return error;
    }
}
