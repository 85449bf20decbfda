using System;
using System.IO;
using System.Reflection;
using Domain.Model.Data;
using UnityEngine;
using Xunit;
using static TestGame;

public class CourtCardTests
{
	[Fact]
	public void WinningTheBossPutsItsCardInTheCabinetAndRaisesThePlayersLevel()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "court_" + Guid.NewGuid().ToString("N"));
		StringWriter errors = new StringWriter();
		try
		{
			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			CaptureErrors(errors);
			new GameObject("Voice").AddComponent<Voice>();
			UIEncounterEventPanel panel = UIManager.Instance.EncounterEventPanel;
			Set(panel, "m_tweenPosition", panel.gameObject.AddComponent<TweenPosition>());
			Set(panel, "m_selectableGroup", panel.gameObject.AddComponent<UISelectableGroup>());
			Card prefab = CourtCardManager.Instance.CourtCardPrefabs[0];
			SpecialEncounterCard courtCard = (SpecialEncounterCard)CardManager.Instance.BuildCard(prefab, DeckManager.Instance.EncounterContainer);
			Set(courtCard, "m_tokenDifficulty", 3);
			Encounter encounter = new GameObject("Encounter").AddComponent<Encounter>();
			encounter.Id = "court";
			encounter.StartingEvent = new GameObject("Event").AddComponent<EncounterEvent>();
			Encounter.OnEncounterStarted = a_encounter => { };
			encounter.Init(courtCard);
			CourtCardEventResult result = new GameObject("CourtCardEventResult").AddComponent<CourtCardEventResult>();
			EncounterEventResult applied = null;
			result.OnResultApplied = a_result => applied = a_result;
			ProfileData profile = ProfileManager.Instance.Profile;
			Assert.Empty(profile.CourtCardData);

			result.Apply();
			Host.RunFrames(600);

			Assert.Same(result, applied);
			Assert.IsType<CabinetContainer>(courtCard.Container);
			Assert.Contains(courtCard.CardData, profile.CourtCardData);
			Assert.Equal(3, Player.Instance.Level);
			Assert.DoesNotContain("Exception", errors.ToString());

			encounter.CompleteEncounter();
			Assert.IsType<GameState_Post>(Game.Instance.ActiveGameState);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}

	static CabinetContainer Cabinet(string a_name, CardContainer a_like)
	{
		GameObject gameObject = new GameObject(a_name);
		gameObject.SetActive(false);
		Set(gameObject.AddComponent<CabinetContainer>(), "m_layoutPrefab", a_like.LayoutPrefab);
		gameObject.SetActive(true);
		return gameObject.GetComponent<CabinetContainer>();
	}

	[Fact]
	public void TheUpgradeUnlockedIsTheOneMatchingTheCourtCountAndCardsAreRecordedOnce()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "court_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			CourtCardManager manager = CourtCardManager.Instance;
			ProfileData profile = ProfileManager.Instance.Profile;
			CardContainer courtContainer = DeckManager.Instance.CourtContainer;
			CourtCardManager.UpgradeDescriptor first = new CourtCardManager.UpgradeDescriptor { Container = Cabinet("First", courtContainer), CourtCardsRequired = 1 };
			CourtCardManager.UpgradeDescriptor second = new CourtCardManager.UpgradeDescriptor { Container = Cabinet("Second", courtContainer), CourtCardsRequired = 2 };
			Set(manager, "m_upgradeDescriptors", new[] { first, second });
			Assert.Null(manager.GetNextUpgradeDescriptor(profile));

			SpecialEncounterCard courtCard = (SpecialEncounterCard)CardManager.Instance.BuildCard(manager.CourtCardPrefabs[0], courtContainer);
			manager.AddCourtCard(courtCard, courtCard.CreatureType, courtCard.CreaturePower, true);
			manager.AddCourtCard(courtCard, courtCard.CreatureType, courtCard.CreaturePower, true);
			Assert.Single(profile.CourtCardData);
			Assert.Same(first, manager.GetNextUpgradeDescriptor(profile));

			Card upgradeCard = CardManager.Instance.BuildCard(manager.CourtCardPrefabs[0], courtContainer);
			manager.AddUpgradeCard(upgradeCard, first, true);
			manager.AddUpgradeCard(upgradeCard, first, true);
			Assert.Same(first.Container, upgradeCard.Container);
			Assert.Single(profile.UpgradeCardData);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
