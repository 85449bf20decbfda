/*
 * Keeps the player's encounter and equipment deck lists, which live in the profile from
 * ProfileManager, in step with a CardSet of card objects. Cards move into a deck as copied
 * CardData and are removed from the set, while RemoveFromDeckData moves one back by building a
 * card from its prefab. The discrepancy values compare each deck with the level's card limits.
 * CleanUp and RefreshDeckData reconcile the decks with the set by InstanceId.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.Model.Data;

[System.Serializable]
public class PlayerDeckData
{
    /// <summary>
    /// Returns the profile's own list, so adding to it or removing from it changes the profile.
    /// </summary>
    public List<CardData> EncounterDeckData
    {
        get { return ProfileManager.Instance.Profile.EncounterDeckCardData; }
    }

    public List<CardData> EquipmentDeckData
    {
        get { return ProfileManager.Instance.Profile.EquipmentDeckData; }
    }

    public int EncounterDeckDiscrepency
    {
        get { return GetDeckSizeDiscrepency(ProfileManager.Instance.Profile.EncounterDeckCardData, Player.Instance.LevelInfo.EncounterCardCount); }
    }

    public int EquipmentDeckDiscrepency
    {
        get { return GetDeckSizeDiscrepency(ProfileManager.Instance.Profile.EquipmentDeckData, Player.Instance.LevelInfo.EquipmentCardCount); }
    }

    /// <summary>
    /// The limit minus the count: a limit of 10 with 7 cards gives 3 free slots, and an over-full
    /// deck gives a negative number.
    /// </summary>
    private int GetDeckSizeDiscrepency(List<CardData> a_deckData, int a_limit)
    {
        return a_limit - a_deckData.Count;
    }

    public void AddEncounterCardData(CardData a_cardData)
    {
        List<CardData> deckData = EncounterDeckData;

        if (deckData.Any(c => { return c.InstanceId == a_cardData.InstanceId; }))
        {
        }

        deckData.Add(a_cardData);
    }

    public void AddEquipmentCardData(CardData a_cardData)
    {
        List<CardData> deckData = EquipmentDeckData;

        if (deckData.Any(c => { return c.InstanceId == a_cardData.InstanceId; }))
        {
        }

        deckData.Add(a_cardData);
    }

    public void CleanUp(CardSet a_cardSet)
    {
        CleanUpDeckData(EncounterDeckData, a_cardSet);
        CleanUpDeckData(EquipmentDeckData, a_cardSet);
    }

    public void AutoFill(CardSet a_cardSet)
    {
        // IsAssignableFrom also matches subclasses of each card type.
        var encounterCards = a_cardSet.Cards.Where(c => { return typeof(EncounterCard).IsAssignableFrom(c.GetType()); }).ToList();
        var equipmentCards = a_cardSet.Cards.Where(c => { return typeof(EquipmentCard).IsAssignableFrom(c.GetType()); }).ToList();

        // The discrepancy is read again on each pass, so the loop stops once the deck is full or
        // no candidates remain; the data is copied before the card leaves the set.
        while (EncounterDeckDiscrepency > 0 && encounterCards.Count > 0)
        {
            Card card = encounterCards[0];
            AddEncounterCardData(new CardData(card.CardData));
            a_cardSet.RemoveCard(card);
            encounterCards.RemoveAt(0);
        }

        while (EquipmentDeckDiscrepency > 0 && equipmentCards.Count > 0)
        {
            Card card = equipmentCards[0];
            AddEquipmentCardData(new CardData(card.CardData));
            a_cardSet.RemoveCard(card);
            equipmentCards.RemoveAt(0);
        }

        // Pinned cards are added whatever the deck limit.
        AddPinnedCardData(a_cardSet);
    }

    public void AddPinnedCardData(CardSet a_cardSet)
    {
        // Runs backwards so that RemoveAt does not shift cards that have not been checked yet.
        for (int i = a_cardSet.Cards.Count - 1; i >= 0; i--)
        {
            Card card = a_cardSet.Cards[i];

            if (card.CardData.Pinned)
            {
                if (typeof(EncounterCard).IsAssignableFrom(card.GetType()))
                {
                    AddEncounterCardData(new CardData(card.CardData));
                    a_cardSet.Cards.RemoveAt(i);
                }
                else if (typeof(EquipmentCard).IsAssignableFrom(card.GetType()))
                {
                    AddEquipmentCardData(new CardData(card.CardData));
                    a_cardSet.Cards.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// Finds the prefab by the data's Id and hands the same CardData object to the new card, then
    /// removes that object from the deck list.
    /// </summary>
    public void RemoveFromDeckData(CardData a_cardData, List<CardData> a_deckData, CardSet a_targetCardSet)
    {
        a_targetCardSet.AddCardFromPrefab(CardManager.Instance.GetCardById(a_cardData.Id), a_cardData);
        a_deckData.Remove(a_cardData);
    }

    public void RefreshDeckData(CardSet a_cardSet)
    {
        RefreshDeckData(EncounterDeckData, a_cardSet);
        RefreshDeckData(EquipmentDeckData, a_cardSet);
    }

    /// <summary>
    /// Replaces each deck entry with the CardData object of the set card that has the same
    /// InstanceId, so both refer to one object; entries with no match stay as they are.
    /// </summary>
    private void RefreshDeckData(List<CardData> a_deckData, CardSet a_cardSet)
    {
        for (int i = 0; i < a_deckData.Count; i++)
        {
            Card card = a_cardSet.Cards.FirstOrDefault(c => { return c.CardData.InstanceId == a_deckData[i].InstanceId; });

            if (card != null)
                a_deckData[i] = card.CardData;
        }
    }
    /// <summary>
    /// Runs backwards, drops deck entries whose InstanceId is gone from the set, and removes
    /// matched cards from the set, so each card ends up in the deck or the set but not both.
    /// </summary>
    private void CleanUpDeckData(List<CardData> a_deckData, CardSet a_cardSet)
    {
        for (int i = a_deckData.Count - 1; i >= 0; i--)
        {
            CardData deckCardData = a_deckData[i];

            bool cardInCardSetExists = a_cardSet.Cards.Any(c => c.CardData.InstanceId == deckCardData.InstanceId);

            if (!cardInCardSetExists)
            {
                a_deckData.RemoveAt(i);
                continue;
            }

            Card cardInCardSet = a_cardSet.Cards.FirstOrDefault(c => c.CardData.InstanceId == deckCardData.InstanceId);

            if (cardInCardSet != null)
            {
                a_cardSet.RemoveCard(cardInCardSet);
            }
        }
    }
}
