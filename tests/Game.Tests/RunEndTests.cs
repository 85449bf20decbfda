/*
 * Checks a run ending by starvation. With no food and 1 health, a move kills the player; the
 * dungeon and map are cleared and the saved run is dropped. Clicking the won token adds its
 * monster card to the player's encounter cards and to the saved collection. Continue then returns
 * to attract.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Domain.Model.Data;
using UnityEngine;
using Xunit;
using static TestGame;

public class RunEndTests
{
	[Fact]
	public void StarvingToDeathEndsTheRunAndTheWonTokenAddsItsMonsterCardToTheDeck()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "runend_" + Guid.NewGuid().ToString("N"));
		try
		{
			PlayToEncounter(dataPath);
			StringWriter errors = CaptureErrors();
			Click("Forage");
			Click("Continue");
			Player.Instance.Food = 0;
			// With 0 food the next move costs health, and 1 health makes that cost fatal.
			Player.Instance.Health = 1f;

			Click("MapLayoutSlot (0, 0)");
			Assert.IsType<GameState_Post>(Game.Instance.ActiveGameState);
			Assert.Equal(PlayerDeathType.Starvation, Player.Instance.DeathType);
			// The dungeon object is destroyed, so Unity's bool check reads false.
			Assert.False(DungeonManager.Instance.Dungeon);

			Click("crossroads_token(Clone)");
			Assert.Contains("crossroads_token", ProfileManager.Instance.Profile.Tokens);
			// The encounter card container is found by the card type it holds.
			CardContainer added = Player.Instance.CardSet.CardContainers.Single(c => c.CardType == typeof(EncounterCard));
			Assert.Contains(added.Cards, c => c.CardData.Id == "monster_card" && c.CardData.ParentTokenId == "crossroads_token");
			Assert.Null(ProfileUtils.LoadPlayerProfile().SaveData);
			Assert.Contains(ProfileUtils.LoadPlayerProfile().CardSetData.CardData, d => d.Id == "monster_card" && d.ParentTokenId == "crossroads_token");
			Assert.Null(Map.Instance.MapLayout);
			Assert.Equal("DEATH_FOOD", Get<UILabel>(UIManager.Instance.DeathPanel, "m_contextText").text);

			Click("ClickToContinue");
			Assert.IsType<GameState_Attract>(Game.Instance.ActiveGameState);
			Assert.True(!errors.ToString().Contains("Exception"), errors.ToString());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
