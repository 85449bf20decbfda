/*
 * Drives the game through its UI and its managers to check court cards. The first test plays from
 * a crossroads encounter down to the boss and wins by key presses. It then follows the court card,
 * the unlocked upgrade, the player's level and the tokens through to the next court card in the
 * cabinet. The second test calls CourtCardManager directly to check which upgrade the court count
 * selects and that repeated adds are recorded once. Each test boots into its own temporary data
 * folder and ends the boot in finally, so the shared world is torn down even when an assertion
 * fails.
 */
using System;
using System.IO;
using Domain.Model.Data;
using UnityEngine;
using Xunit;
using static TestGame;

public class CourtCardTests
{
	[Fact]
	public void WinningTheBossByKeysPutsItsCardInTheCabinetUnlocksAnUpgradeRaisesThePlayersLevelAndItsTokenBringsTheNextCourtCard()
	{
		// The GUID makes each test run's data folder name unique.
		string dataPath = Path.Combine(Path.GetTempPath(), "court_" + Guid.NewGuid().ToString("N"));
		StringWriter errors = new StringWriter();
		try
		{
			PlayToEncounter(dataPath);
			// Capturing starts after the encounter is reached, so the final Exception check covers
			// only what is logged from here on.
			CaptureErrors(errors);
			ProfileData profile = ProfileManager.Instance.Profile;
			// The court record starts empty, so the single entry asserted after the fight can only
			// come from this win.
			Assert.Empty(profile.CourtCardData);
			Click("Forage");
			Click("Continue");
			Click("MapLayoutSlot (0, 0)");
			Click("MapLayoutSlot (1, 0)");
			Click("1");
			Click("Descend");
			Click("Continue");
			Click("MapLayoutSlot (1, 0)");
			Click("1");
			Click("Face");
			// The card is held before the fight because it moves to the cabinet afterwards and is
			// checked there.
			Card courtCard = DeckManager.Instance.EncounterContainer.TopCard;
			AI boss = UnityEngine.Object.FindObjectOfType<AI>();
			Assert.Equal("Boss(Clone)", boss.name);

			// Mouse0 is pressed once per pass until the game leaves the level play state.
			while (Game.Instance.ActiveGameState is GameState_Level_Play)
			{
				Key("Mouse0");
			}
			// Unity's overloaded == reports a destroyed object as null, so this checks that the
			// boss object was destroyed.
			Assert.True(boss == null);
			Assert.IsType<GameState_Map>(Game.Instance.ActiveGameState);
			Click("upgrade_card");
			Assert.IsType<GameState_Post>(Game.Instance.ActiveGameState);

			Assert.IsType<CabinetContainer>(courtCard.Container);
			Assert.Equal("court_card", Assert.Single(profile.CourtCardData).Id);
			Assert.Equal("upgrade_card", Assert.Single(profile.UpgradeCardData).Id);
			Assert.Equal("upgrade_card", CourtCardManager.Instance.GetNextUpgradeDescriptor(profile).Container.TopCard.CardData.Id);
			Assert.Equal(1, Player.Instance.Level);
			Click("crossroads_token(Clone)");
			Click("court_token(Clone)");
			Click("ClickToContinue");
			// The profile is read back from disk, so this checks what was written. court_card has
			// left the collection, and court_card_2 and monster_card have joined it.
			string[] collection = ProfileUtils.LoadPlayerProfile().CardSetData.CardData.ConvertAll(d => d.Id).ToArray();
			Assert.Contains("monster_card", collection);
			Assert.Contains("court_card_2", collection);
			Assert.DoesNotContain("court_card", collection);
			Click("Deal");
			Click("ClickToContinue");
			Assert.IsType<GameState_Cabinet>(Game.Instance.ActiveGameState);
			Assert.Equal("court_card_2", CourtCardManager.Instance.CurrentCourtCard.CardData.Id);
			Assert.DoesNotContain("Exception", errors.ToString());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}

	[Fact]
	public void TheUpgradeUnlockedIsTheOneMatchingTheCourtCountAndCardsAreRecordedOnce()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "court_" + Guid.NewGuid().ToString("N"));
		try
		{
			// Booting without playing leaves no court card recorded, so no upgrade is due yet and
			// the descriptor is null.
			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			CourtCardManager manager = CourtCardManager.Instance;
			ProfileData profile = ProfileManager.Instance.Profile;
			Assert.Null(manager.GetNextUpgradeDescriptor(profile));

			SpecialEncounterCard courtCard = (SpecialEncounterCard)CardManager.Instance.BuildCard(manager.CourtCardPrefabs[0], DeckManager.Instance.CourtContainer);
			// The same card is added twice. Only one record remains, so a repeated add is ignored.
			manager.AddCourtCard(courtCard, courtCard.CreatureType, courtCard.CreaturePower, true);
			manager.AddCourtCard(courtCard, courtCard.CreatureType, courtCard.CreaturePower, true);
			Assert.Single(profile.CourtCardData);
			CourtCardManager.UpgradeDescriptor upgrade = manager.GetNextUpgradeDescriptor(profile);
			// With one court card recorded, the descriptor chosen is the one that needs exactly
			// one.
			Assert.Equal(1, upgrade.CourtCardsRequired);

			// The upgrade card is added twice in the same way and must also be recorded once.
			manager.AddUpgradeCard(upgrade.Container.TopCard, upgrade, true);
			manager.AddUpgradeCard(upgrade.Container.TopCard, upgrade, true);
			Assert.Single(profile.UpgradeCardData);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
