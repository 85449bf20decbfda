/*
 * Draws one monster per configured set, choosing a random creature type from each set. For each
 * set, Apply picks a type that some card in the current monster deck can spawn, falling back to
 * the player's card set when the deck has none. It queues the choices and then calls base.Apply.
 * Draws dequeue types in set order and take an unused MonsterCard containing that type.
 * CheckRequirements reports a set only when none of its types can be found in the profile card
 * set.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class DrawMonsterTypeFromSetEventResult : DrawCardEventResult
{
    [System.Serializable]
    public class CreatureSet
    {
        public CreatureType[] creatureTypes;
    }

    [SerializeField]
    private CreatureSet[] m_creatureSets;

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
        get { return m_creatureSets.Length > 1; }
    }

    protected override bool ShowCardsDrawing
    {
        get { return false; }
    }

    public override string LocalisedInstructionText
    {
        get { return UIUtils.GetString("ENCOUNTER_INSTRUCTIONS_DRAW_MONSTER_TYPE", m_creatureSets.Length, UIUtils.GetString(CardUtils.GetCardTypeString(CardType.Monster, m_creatureSets.Length > 1))); }
    }

    public override void Apply()
    {
        // Cast expects every card in the monster deck to be a MonsterCard; enumerating a card of
        // another type would throw InvalidCastException.
        IEnumerable<MonsterCard> deckMonsterCards = DeckManager.Instance.MonsterDeck.Cards.Cast<MonsterCard>();

        foreach (CreatureSet set in m_creatureSets)
        {
            // Keeps only the types that some deck card can spawn. The query is lazy and is
            // evaluated again by Count and ElementAt.
            IEnumerable<CreatureType> creatureTypes = set.creatureTypes.Where(c => deckMonsterCards.Any( m => m.AISpawner.Templates.Any( t => t.Prefab.GetComponent<Controller>().CreatureType == c)));

            // When no deck card spawns any type of the set, the search falls back to the
            // MonsterCards in the player's card set.
            if (creatureTypes.Count() == 0)
            {
                IEnumerable<MonsterCard> cardSetCards = Player.Instance.CardSet.Cards.Where(c => typeof(MonsterCard).IsAssignableFrom(c.GetType())).Cast<MonsterCard>();

                creatureTypes = set.creatureTypes.Where(c => cardSetCards.Any( m => m.AISpawner.Templates.Any( t => t.Prefab.GetComponent<Controller>().CreatureType == c)));
            }

            // Picks uniformly; for example, three types give an index from 0 to 2. If both
            // searches come up empty, Count is 0 and ElementAt(0) throws
            // ArgumentOutOfRangeException.
            m_creatureTypeQueue.Enqueue(creatureTypes.ElementAt(Random.Range(0, creatureTypes.Count())));
        }

        base.Apply();
    }

    private DrawCardInfo GetNextDrawCardInfo()
    {
        DrawCardInfo drawCardInfo = null;

        if (m_creatureTypeQueue.Count > 0)
        {
            CreatureType creatureType = m_creatureTypeQueue.Dequeue();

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
        // An empty set list is itself reported as an error.
        if (m_creatureSets.Length == 0)
        {
            error = error + "No creature sets specified";
        }
        else
        {
            foreach (CreatureSet set in m_creatureSets)
            {
                if (set.creatureTypes.Length == 0)
                {
                    error = error + "No creature types specified\n";
                }
                else
                {
                    // Missing-type errors are gathered per set and reported only when every type
                    // in the set is missing, since Apply needs just one available type. For
                    // example, a set {Orc, Lich} with only Orc cards gathers 1 of 2 errors and
                    // reports nothing.
                    List<string> subErrors = new List<string>();
                    foreach (CreatureType creatureType in set.creatureTypes)
                    {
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
                            if (!monsterCards.Any( c => c.AISpawner.Templates.Any( t => t.Prefab.GetComponent<Controller>().CreatureType == creatureType)))
                            {
                                subErrors.Add("Can't find any monster cards with creatureType " + creatureType.ToString() + " in Monster Deck.\n");
                            }
                        }
                        else
                        {
                            // Invalid types are reported at once and are not added to subErrors.
                            error = error + "Invalid Creature Type : " + creatureType;
                        }
                    }

                    if (subErrors.Count == set.creatureTypes.Length)
                    {
                        foreach (string suberror in subErrors)
                        {
                            error += suberror;
                        }
                    }
                }
            }
        }

        return error;
    }
}
