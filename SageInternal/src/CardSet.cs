/*
 * Holds a player's collection of cards as inactive child objects and converts it to and from
 * CardSetData. Cards are cloned from a prefab or another card and stripped of any CardTemplate
 * child, so they carry data only until Build is called on them. Adds, removes and data changes
 * raise OnCardSetModified, and Init raises it once after loading all cards. Seen state is kept on
 * CardData and matched by card id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CardSet : MonoBehaviour
{
    [SerializeField]
    private string m_addText;
    [SerializeField]
    private string m_removeText;
    [SerializeField]
    private string m_unpinText;
    [SerializeField]
    private List<Card> m_cards = new List<Card>();

    private bool m_autoSave = true;

    public bool AutoSave
    {
        get { return m_autoSave; }
        set { m_autoSave = value; }
    }

    public string AddText
    {
        get { return m_addText; }
    }

    public string RemoveText
    {
        get { return m_removeText; }
    }

    public string UnpinText
    {
        get { return m_unpinText; }
    }

    public OnCardSetModifiedHandler OnCardSetModified { get; set; }
    public delegate void OnCardSetModifiedHandler(CardSet a_cardSet);

    public List<Card> Cards
    {
        get { return m_cards; }
    }

    /// <summary>
    /// The containers its owner keeps beside it, such as where the deck shows added cards by type.
    /// </summary>
    public IEnumerable<CardContainer> CardContainers
    {
        // Searches the parent and all its descendants, inactive ones included, so containers
        // inside this set count too. It needs a parent.
        get { return transform.parent.GetComponentsInChildren<CardContainer>(true); }
    }

    public void Init(Domain.Model.Data.CardSetData a_cardSetData)
    {
        // Each saved entry is resolved to its card prefab by id and cloned with the saved data.
        // The event fires once after the loop, not once per card.
        foreach (Domain.Model.Data.CardData cardData in a_cardSetData.CardData)
        {
            InstantiateCard(CardManager.Instance.GetCardById(cardData.Id), cardData);
        }
        if (OnCardSetModified != null)
        {
            OnCardSetModified(this);
        }
    }

    public Domain.Model.Data.CardSetData GetCardSetData()
    {
        Domain.Model.Data.CardSetData cardSetData = new Domain.Model.Data.CardSetData();

        foreach (Card card in m_cards)
        {
            // Snapshots each card's data into a new CardData, in list order.
            cardSetData.CardData.Add(new Domain.Model.Data.CardData(card.CardData));
        }
        return cardSetData;
    }

    Card InstantiateCard(Card a_card, Domain.Model.Data.CardData a_cardData)
    {
        Card card = Instantiate(a_card) as Card;
        CardTemplate cardTemplatePrefab = card.GetComponentInChildren<CardTemplate>();
        if (cardTemplatePrefab != null)
        {
            // Strips any template from the clone so it holds data alone; Destroy takes effect at
            // the end of the frame.
            Destroy(cardTemplatePrefab.gameObject);
        }
        card.gameObject.SetActive(false);
        card.CardData = a_cardData;
        card.transform.parent = transform;

        // Listed without raising the event; the public callers raise it.
        m_cards.Add(card);
        return card;

    }

    public Card AddCard(Card a_card, bool a_keepInstanceId)
    {
        Domain.Model.Data.CardData cardData = new Domain.Model.Data.CardData(a_card.CardData);
        // When a_keepInstanceId is false, the copy gets a new GUID and becomes a separate instance
        // from a_card.
        if (!a_keepInstanceId)
        {
            cardData.InstanceId = System.Guid.NewGuid().ToString();
        }
        Card card = InstantiateCard(a_card, cardData);

        if (OnCardSetModified != null)
        {
            OnCardSetModified(this);
        }
        return card;
    }

    public void AddCardFromPrefab(Card a_cardPrefab, Domain.Model.Data.CardData a_cardData)
    {
        // Uses a_cardData as given, with no copy and no new instance id.
        InstantiateCard(a_cardPrefab, a_cardData);

        if (OnCardSetModified != null)
        {
            OnCardSetModified(this);
        }
    }

    public void RemoveCard(Card a_card)
    {
        // Destroys the object and raises the event even when the card was not in the list.
        m_cards.Remove(a_card);
        Destroy(a_card.gameObject);

        if (OnCardSetModified != null)
        {
            OnCardSetModified(this);
        }
    }

    public void UpdateCardData(Domain.Model.Data.CardData a_cardData)
    {
        // This assumes theres only one card with this specific id
        // I dont think there should ever be two
        Card card = m_cards.FirstOrDefault(c => c.CardData.InstanceId == a_cardData.InstanceId);

        card.CardData = a_cardData;

        if (OnCardSetModified != null)
        {
            OnCardSetModified(this);
        }
    }

    public void SeeCard(Card a_card)
    {
        if (!HasSeenCard(a_card))
        {
            // Matches by card id, not instance id, so every copy of the same card is marked. A
            // card absent from the set matches nothing but still raises the event.
            IEnumerable<Card> matchingCards = m_cards.Where(c => c.CardData.Id == a_card.CardData.Id);
            foreach (Card card in matchingCards)
            {
                card.CardData.Seen = true;
            }

            if (OnCardSetModified != null)
            {
                OnCardSetModified(this);
            }
        }
    }

    public bool HasSeenCard(Card a_card)
    {
        // This assumes theres only one card with this specific id
        // I dont think there should ever be two
        Card card = m_cards.FirstOrDefault(c => c.CardData.Id == a_card.CardData.Id);

        if (card != null)
        {
            return card.CardData.Seen;
        }
        return false;
    }
}
