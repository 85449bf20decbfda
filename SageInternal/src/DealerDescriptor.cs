/*
 * Scene singleton that exposes the dealer's model and card containers, and picks the next monster
 * card and monster container. Awake merges the four phase lists into one usage record per distinct
 * card. GetNextMonsterCardPrefab filters those records by the phase that DealerController.Instance
 * reports and stamps the chosen record with a rising counter, so later picks favour cards dealt
 * least recently. NextMonsterCardContainer spreads cards by choosing among the emptiest
 * containers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DealerDescriptor : MonoBehaviour
{
    /// <summary>
    /// Pairs a card with the counter value of its last deal; 0 means never dealt, which sorts it
    /// first.
    /// </summary>
    [Serializable]
    public class DealerMonsterCard
    {
        public MonsterCard Card;

        public int Used;
    }

    [SerializeField]
    private Model m_dealerModel;
    [SerializeField]
    private CardContainer m_offscreenCardContainer;
    [SerializeField]
    private CardContainer m_monsterDeck;
    [SerializeField]
    private CardContainer m_discardDeck;
    [SerializeField]
    private CardContainer[] m_monsterCardContainers;
    [SerializeField]
    private MonsterCard[] m_phase1MonsterCards;
    [SerializeField]
    private MonsterCard[] m_phase2MonsterCards;
    [SerializeField]
    private MonsterCard[] m_phase3MonsterCards;
    [SerializeField]
    private MonsterCard[] m_phase4MonsterCards;

    private static DealerDescriptor m_instance;
    private DealerMonsterCard[] m_dealerMonsterCards;
    /// <summary>
    /// Increases on every deal, so a larger Used value always means a more recent deal.
    /// </summary>
    private int m_monsterCardCounter;

    public static DealerDescriptor Instance { get { return m_instance; } }
    public Model DealerModel { get { return m_dealerModel; } }
    public CardContainer OffscreenCardContainer { get { return m_offscreenCardContainer; } }
    public CardContainer MonsterDeck { get { return m_monsterDeck; } }
    public CardContainer DiscardDeck { get { return m_discardDeck; } }

    // Returns a random CardContainer among those in m_monsterCardContainers holding the fewest cards
    public CardContainer NextMonsterCardContainer
    {
        get
        {
            // Example: counts 2, 1, 1 leave only the two containers holding 1 card in list, and
            // one of them is returned at random.
            int minCards = int.MaxValue;
            List<CardContainer> list = new List<CardContainer>();
            foreach (CardContainer current in m_monsterCardContainers)
            {
                int count = current.Cards.Count;
                if (count < minCards)
                {
                    list.Clear();
                    minCards = count;
                }

                if (count == minCards) 
                    list.Add(current);
            }
            int index = UnityEngine.Random.Range(0, list.Count);
            CardContainer result = list[index];
            return result;
        }
    }

    private void Awake()
    {
        m_instance = this;

        List<MonsterCard> collection = new List<MonsterCard>();
        collection.AddRange(m_phase1MonsterCards);
        collection.AddRange(m_phase2MonsterCards);
        collection.AddRange(m_phase3MonsterCards);
        collection.AddRange(m_phase4MonsterCards);

        // A card listed in several phases gets a single record, so its usage carries across
        // phases.
        MonsterCard[] array = collection.Distinct().ToArray();
        m_dealerMonsterCards = new DealerMonsterCard[array.Length];
        for (int i = 0; i < array.Length; i++)
        {
            m_dealerMonsterCards[i] = new DealerMonsterCard
            {
                Card = array[i]
            };
        }
    }

    private void OnDestroy()
    {
        m_instance = null;
    }

    public MonsterCard GetNextMonsterCardPrefab(int a_ignoreLast)
    {
        // Phase must be 0 to 3 (card sets 1 to 4); anything else throws NotSupportedException.
        MonsterCard[] monsterCards = GetMonsterCards(DealerController.Instance.Phase + 1);

        // Least recently dealt first; never-dealt cards sort ahead of all others.
        DealerMonsterCard[] array = (from c in m_dealerMonsterCards
                                      where monsterCards.Contains(c.Card)
                                      orderby c.Used
                                      select c).ToArray<DealerMonsterCard>();

        DealerMonsterCard dealerMonsterCard = array.First<DealerMonsterCard>();
        // Skips the a_ignoreLast most recent cards. With 5 cards and a_ignoreLast 2, the index is
        // drawn from 0 to 2. With no more cards than a_ignoreLast, the least recently dealt card
        // is taken.
        if (array.Length > a_ignoreLast)
        {
            int index = UnityEngine.Random.Range(0, array.Length - a_ignoreLast);
            dealerMonsterCard = array[index];
        }
        dealerMonsterCard.Used = ++this.m_monsterCardCounter;
        return dealerMonsterCard.Card;
    }

    private MonsterCard[] GetMonsterCards(int a_phase)
    {
        switch (a_phase)
        {
            case 1:
                return m_phase1MonsterCards;
            case 2:
                return m_phase2MonsterCards;
            case 3:
                return m_phase3MonsterCards;
            case 4:
                return m_phase4MonsterCards;
            default:
                throw new NotSupportedException();
        }
    }
}
