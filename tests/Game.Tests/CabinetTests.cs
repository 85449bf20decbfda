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
	/// to the cabinet), examines the card in the cabinet and confirms it; the start options are up.
	/// </summary>
	internal static void ConfirmCourtCard(string a_dataPath)
	{
		Relaunch(a_dataPath);
		ProfileManager.Instance.Profile.CourtCardData.Add(new CardData("court_card"));
		ProfileManager.Instance.Save();
		Relaunch(a_dataPath);
		Assert.Empty(DeckManager.Instance.DealerDeck.Cards);
		Assert.True(Program.Click());
		Click("Deal");
		Click("ClickToContinue");
		Assert.IsType<GameState_Cabinet>(Game.Instance.ActiveGameState);

		Click("CourtCabinet");
		StartOptions startOptions = UIManager.Instance.StartOptions;
		Assert.Equal("court_card", startOptions.Container.TopCard.CardData.Id);
		Click("court_card");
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
			Click("bButton");
			Click("OK");
			Assert.IsType<GameState_Cabinet>(Game.Instance.ActiveGameState);

			Hover("Start");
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
