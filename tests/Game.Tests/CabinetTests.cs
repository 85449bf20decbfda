/*
 * Walks a profile that owns a court card through the cabinet: examining cards, picking one,
 * starting its run, altering the deck and backing out. ConfirmCourtCard brings a profile to the
 * confirmed court card with the start options up, and three of the tests here use it; the fourth
 * generates its profile instead.
 */
using System;
using System.IO;
using System.Linq;
using Domain.Model.Data;
using UnityEngine;
using Xunit;
using static TestGame;

public class CabinetTests
{
	/// <summary>
	/// Boots a profile that has won the court card, deals the attract (an empty dealer deck leads
	/// to the cabinet), examines the upgrade card (its panel shows; going back returns it), then the
	/// court card, and confirms it; the start options are up.
	/// </summary>
	internal static void ConfirmCourtCard(string a_dataPath)
	{
		// The first launch creates the profile. The court card is then added and saved, and the
		// second launch loads it, so the game starts from a profile that already owns the card.
		Relaunch(a_dataPath);
		ProfileManager.Instance.Profile.CourtCardData.Add(new CardData("court_card"));
		ProfileManager.Instance.Save();
		Relaunch(a_dataPath);
		Assert.Empty(DeckManager.Instance.DealerDeck.Cards);
		Assert.True(Program.Click());
		Click("Deal");
		Click("ClickToContinue");
		Assert.IsType<GameState_Cabinet>(Game.Instance.ActiveGameState);

		StartOptions startOptions = UIManager.Instance.StartOptions;
		Click("UpgradeCabinet");
		Assert.True(startOptions.GetComponentInChildren<UpgradeCardInfoPanel>().IsShowing);
		Hover("upgrade_card");
		Click("bButton");
		// Exactly one upgrade card exists, and it is back in its cabinet.
		Assert.Equal("UpgradeCabinet", Assert.Single(UnityEngine.Object.FindObjectsOfType<UpgradeCard>()).Container.name);

		Click("CourtCabinet");
		Assert.Equal("court_card", startOptions.Container.TopCard.CardData.Id);
		Click("court_card");
		// Confirming the court card locks selection to the start options.
		Assert.Same(startOptions.GetComponent<UISelectableGroup>(), UISelectionManager.Instance.LockedGroup);
	}

	[Fact]
	public void AWonCourtCardIsExaminedInTheCabinetAndItsStartOptionStartsTheRun()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "cabinet_" + Guid.NewGuid().ToString("N"));
		try
		{
			ConfirmCourtCard(dataPath);
			StringWriter errors = CaptureErrors();
			Click("Start");
			Assert.IsType<GameState_Map>(Game.Instance.ActiveGameState);
			Assert.NotNull(Map.Instance.MapLayout);
			Assert.DoesNotContain("Exception", errors.ToString());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}

	/// <summary>
	/// A profile generated as if the first court card was won (its token brings the second in its
	/// place): the cabinet offers the second, whose run deals its boss card.
	/// </summary>
	[Fact]
	public void OnceTheFirstCourtCardIsWonTheCabinetStartsTheSecondsRun()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "cabinet_" + Guid.NewGuid().ToString("N"));
		try
		{
			Relaunch(dataPath);
			Player player = Player.Instance;
			SpecialEncounterCard[] courtCards = CourtCardManager.Instance.CourtCardPrefabs.Cast<SpecialEncounterCard>().ToArray();
			// Writes a generated profile for the current player, then relaunches so the game loads
			// it.
			DebugMenu_Profiles.GenerateProfile(player, player.GetComponent<PlayerLevelSettings>(), CardManager.Instance, CourtCardManager.Instance, courtCards, false, 0);
			Relaunch(dataPath);
			StringWriter errors = CaptureErrors();
			Assert.True(Program.Click());
			Click("Deal");
			Click("ClickToContinue");
			Click("CourtCabinet2");
			Click("court_card_2");
			Click("Start");
			Assert.IsType<GameState_Map>(Game.Instance.ActiveGameState);
			// Starting the run takes the card out of the start options, makes it the current court
			// card and deals its boss card into the run.
			Assert.Empty(UIManager.Instance.StartOptions.Container.Cards);
			Assert.Equal("court_card_2", CourtCardManager.Instance.CurrentCourtCard.CardData.Id);
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<Card>(), c => c.CardData.Id == "boss_card_2");
			Assert.DoesNotContain("Exception", errors.ToString());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}

	[Fact]
	public void AlteringTheDeckShowsTheTitleWhoseClickOpensTheDeckBuilder()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "title_" + Guid.NewGuid().ToString("N"));
		try
		{
			ConfirmCourtCard(dataPath);
			StartOptions startOptions = UIManager.Instance.StartOptions;
			Click("AlterDeck");
			TitleScreen title = startOptions.GetComponentInChildren<TitleScreen>();
			// The title screen holds selection until its click opens the deck builder.
			Assert.Same(title.GetComponent<UISelectableGroup>(), UISelectionManager.Instance.LockedGroup);
			Assert.Same(startOptions.Container.TopCard, startOptions.ResumeCard);

			Click("ClickToContinue");
			Assert.IsType<GameState_DeckBuilder>(Game.Instance.ActiveGameState);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}

	[Fact]
	public void GoingBackFromTheStartOptionsAfterTheDeckBuilderReturnsTheCardToTheCabinet()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "cabinet_" + Guid.NewGuid().ToString("N"));
		try
		{
			ConfirmCourtCard(dataPath);
			StringWriter errors = CaptureErrors();
			Card card = UIManager.Instance.StartOptions.Container.TopCard;
			Click("AlterDeck");
			Click("ClickToContinue");
			// Backing out of the deck builder and confirming returns to the cabinet with the start
			// options still up.
			Click("bButton");
			Click("OK");
			Assert.IsType<GameState_Cabinet>(Game.Instance.ActiveGameState);

			Hover("Start");
			// Backing out of the start options puts the confirmed card back into a cabinet
			// container.
			Click("bButton");
			Assert.IsType<CabinetContainer>(card.Container);
			Assert.DoesNotContain("Exception", errors.ToString());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
