/*
 * Runs the debug menu's profile generator up to the first court card, then reads the saved profile
 * back from disk. The level, court record and tokens must match what reaching that card gives. The
 * collection must include the cards those tokens reveal, and every card must have a unique
 * instance id.
 */
using System;
using System.IO;
using System.Linq;
using Domain.Model.Data;
using UnityEngine;
using Xunit;
using static TestGame;

public class DebugProfileTests
{
	[Fact]
	public void GeneratingAProfileUpToTheCourtCardAppliesItsTokensAndThoseOfTheCardsTheyReveal()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "debugprofile_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			Player player = Player.Instance;
			CourtCardManager courtCardManager = CourtCardManager.Instance;
			SpecialEncounterCard[] courtCards = courtCardManager.CourtCardPrefabs.Cast<SpecialEncounterCard>().ToArray();
			SpecialEncounterCard courtCard = courtCards[0];

			DebugMenu_Profiles.GenerateProfile(player, player.GetComponent<PlayerLevelSettings>(), CardManager.Instance, courtCardManager, courtCards, true, 0);

			ProfileData profile = ProfileUtils.LoadPlayerProfile();
			Assert.Equal(courtCard.TokenDifficulty, profile.Level);
			Assert.Equal(new[] { "court_card" }, profile.CourtCardData.Select(c => c.Id));
			Assert.Equal(new[] { "court_token", "crossroads_token" }, profile.Tokens);
			string[] initial = player.InitialCardSet.Cards.Select(c => c.CardData.Id).ToArray();
			// The expected collection is the initial set without court_card, followed in order by
			// the three cards the tokens bring.
			Assert.Equal(initial.Where(id => id != "court_card").Concat(new[] { "encounter_card_1", "court_card_2", "monster_card" }), profile.CardSetData.CardData.Select(c => c.Id));
			Assert.Equal(profile.CardSetData.CardData.Count, profile.CardSetData.CardData.Select(c => c.InstanceId).Distinct().Count());
			// Dropping court_card shortens the initial list by one, so the first appended card
			// sits at initial.Length - 1. For example, with 10 initial cards it is at index 9.
			CardData revealed = profile.CardSetData.CardData[initial.Length - 1];
			Assert.Equal("court_token", revealed.ParentTokenId);
			Assert.Equal(courtCard.TokenDifficulty, revealed.Difficulty);
			// The generated encounter deck is filled to the level's encounter card count.
			Assert.Equal(player.LevelInfo.EncounterCardCount, profile.EncounterDeckCardData.Count);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
