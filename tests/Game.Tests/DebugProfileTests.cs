using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Domain.Model.Data;
using UnityEngine;
using Xunit;
using static TestGame;

public class DebugProfileTests
{
	static Token TokenPrefab(string a_id, params Card[] a_cardsToAdd)
	{
		GameObject gameObject = new GameObject(a_id);
		Host.MarkPrefab(gameObject);
		gameObject.AddComponent<UISelectableItem>();
		Token token = gameObject.AddComponent<Token>();
		Set(token, "m_id", a_id);
		CardSet cardSet = new GameObject("CardsToAdd").AddComponent<CardSet>();
		cardSet.Cards.AddRange(a_cardsToAdd);
		Set(token, "m_cardSetToAdd", cardSet);
		return token;
	}

	[Fact]
	public void GeneratingAProfileUpToTheSecondCourtCardAppliesTheirTokensAndTheUpgradeTheyEarn()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "debugprofile_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			CardManager cardManager = CardManager.Instance;
			SpecialEncounterCard firstCourtCard = (SpecialEncounterCard)cardManager.GetCardById("court_card");
			EncounterCard revealed = (EncounterCard)cardManager.GetCardById("encounter_card_2");
			Set(firstCourtCard, "m_tokenPrefabs", new[] { TokenPrefab("court_token", revealed) });
			Set(firstCourtCard, "m_tokenDifficulty", 1);
			Set(revealed, "m_tokenPrefabs", new[] { TokenPrefab("revealed_token") });
			SpecialEncounterCard secondCourtCard = new GameObject("court_card_2").AddComponent<SpecialEncounterCard>();
			Set(secondCourtCard, "m_cardData", new CardData("court_card_2"));
			Set(secondCourtCard, "m_tokenPrefabs", new Token[0]);
			Set(secondCourtCard, "m_tokenDifficulty", 2);
			UpgradeCard upgrade = new GameObject("upgrade_card").AddComponent<UpgradeCard>();
			Set(upgrade, "m_cardData", new CardData("upgrade_card"));
			Set(CourtCardManager.Instance, "m_upgradeDescriptors", new[] { new CourtCardManager.UpgradeDescriptor { CardPrefab = upgrade, CourtCardsRequired = 1 } });
			PlayerLevelSettings levelSettings = new GameObject("LevelSettings").AddComponent<PlayerLevelSettings>();
			Set(levelSettings, "m_levelInfo", new[] { new PlayerLevelSettings.PlayerLevelInfo { EncounterCardCount = 5 } });

			DebugMenu_Profiles.GenerateProfile(Player.Instance, levelSettings, cardManager, CourtCardManager.Instance, new[] { firstCourtCard, secondCourtCard }, true, 1);

			ProfileData profile = ProfileUtils.LoadPlayerProfile();
			Assert.Equal(2, profile.Level);
			Assert.Equal(new[] { "court_card", "court_card_2" }, profile.CourtCardData.Select(c => c.Id));
			Assert.Equal(new[] { "upgrade_card" }, profile.UpgradeCardData.Select(c => c.Id));
			Assert.Equal(new[] { "court_token", "revealed_token" }, profile.Tokens);
			Assert.Equal(new[] { "encounter_card_1", "encounter_card_2", "encounter_card_3", "court_card", "encounter_card_2" }, profile.CardSetData.CardData.Select(c => c.Id));
			Assert.Equal(5, profile.CardSetData.CardData.Select(c => c.InstanceId).Distinct().Count());
			Assert.Equal(profile.CardSetData.CardData.Select(c => c.InstanceId), profile.EncounterDeckCardData.Select(c => c.InstanceId));
			CardData added = profile.CardSetData.CardData[4];
			Assert.Equal("court_token", added.ParentTokenId);
			Assert.Equal(1, added.Difficulty);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
