/*
 * Builds and saves a fresh debug player profile. The old profile is deleted, the player's initial
 * card set is copied in and sorted into encounter and equipment decks, then each court card up to
 * the chosen index is unlocked in order. For each court card, ProcessTokens activates its tokens
 * against the profile and, when optional unlocking is on, recurses into revealed encounter cards
 * that carry tokens. A shared processed list stops any card being handled twice.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Model.Data;
using Domain.Model;

public class DebugMenu_Profiles : DebugMenu
{
    public static void GenerateProfile(Player player, PlayerLevelSettings playerLevelSettings, CardManager cardManager, CourtCardManager courtCardManager, SpecialEncounterCard[] a_courtCardPrefabs, bool unlockOptional, int courtCardIndex)
    {
        ProfileUtils.DeletePlayerProfile();
        var profileData = ProfileUtils.New();

        var processedCards = new List<EncounterCard>();
        var cardSetData = player.InitialCardSet.GetCardSetData();
        foreach (var cardData in cardSetData.CardData)
        {
            // Each copy gets a new instance id, so profile entries stay distinct from the source
            // set.
            CardData newData = new CardData(cardData) { InstanceId = Guid.NewGuid().ToString() };
            profileData.CardSetData.CardData.Add(newData);
            var card = cardManager.GetCardById(newData.Id);
            if (card != null)
            {
                if (typeof(EncounterCard).IsAssignableFrom(card.GetType()))
                    profileData.EncounterDeckCardData.Add(newData);
                else if (typeof(EquipmentCard).IsAssignableFrom(card.GetType()))
                    profileData.EquipmentDeckData.Add(newData);
            }
        }

        // The bound is inclusive: index 2 unlocks court cards 0, 1 and 2, and Level ends at the
        // last one's difficulty.
        for (int i = 0; i <= courtCardIndex; i++)
        {
            var card = a_courtCardPrefabs[i];
            profileData.Level = card.TokenDifficulty;
            if (!profileData.CourtCardData.Contains(card.CardData))
                profileData.CourtCardData.Add(card.CardData);
            ProcessTokens(cardManager, card, profileData, playerLevelSettings, card.TokenDifficulty, processedCards, a_courtCardPrefabs, unlockOptional);
            // Runs after the tokens, so the upgrade lookup sees the profile as updated for this
            // court card.
            var descriptor = courtCardManager.GetNextUpgradeDescriptor(profileData);
            if (descriptor != null && !profileData.UpgradeCardData.Contains(descriptor.CardPrefab.CardData))
                profileData.UpgradeCardData.Add(descriptor.CardPrefab.CardData);
        }

        processedCards.Clear();

        ProfileUtils.SavePlayerProfile(profileData);
    }

    public static void ProcessTokens(CardManager a_cardManager, EncounterCard a_card, ProfileData a_profileData, PlayerLevelSettings a_playerLevelSettings, int a_difficulty, List<EncounterCard> a_processedCards, SpecialEncounterCard[] a_courtCardPrefabs, bool a_unlockOptional)
    {
        if (!a_processedCards.Contains(a_card))
        {
            a_processedCards.Add(a_card);

            List<CardData> revealedCards = new List<CardData>();
            foreach (Token token in a_card.TokenPrefabs)
            {
                token.EditorActivate(a_cardManager, a_profileData, revealedCards, a_playerLevelSettings, a_difficulty);
                if (!a_profileData.Tokens.Contains(token.Id))
                    a_profileData.Tokens.Add(token.Id);
            }

            if (a_unlockOptional)
            {
                foreach (var cardData in revealedCards)
                {
                    var encounterCard = a_cardManager.GetCardById(cardData.Id) as EncounterCard;
                    // Court cards are skipped here because the outer loop handles them in order;
                    // cards without tokens have nothing to activate.
                    if (encounterCard != null && encounterCard.TokenPrefabs.Length > 0 && !a_courtCardPrefabs.Any(c => c.CardData.Id == cardData.Id))
                        ProcessTokens(a_cardManager, encounterCard, a_profileData, a_playerLevelSettings, a_difficulty, a_processedCards, a_courtCardPrefabs, a_unlockOptional);
                }
            }
        }
    }
}
