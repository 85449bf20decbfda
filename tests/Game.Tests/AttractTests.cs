/*
 * Plays a new profile from the attract screen to its first map. It checks that the whole card
 * collection is laid out and then dealt into the starting deck. It also checks that the court card
 * revealed after the deal starts a new dungeon and deals its first map.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class AttractTests
{
	[Fact]
	public void ANewProfilesDealRevealsTheCourtCardWhoseClickDealsANewDungeonAndItsFirstMap()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "attract_" + Guid.NewGuid().ToString("N"));
		try
		{
			Relaunch(dataPath);
			StringWriter errors = CaptureErrors();
			Assert.True(Program.Click());
			Assert.IsType<GameState_Attract>(Game.Instance.ActiveGameState);
			int collection = Player.Instance.CardSet.Cards.Count;
			Program.Settle();
			Assert.Equal(collection, DeckManager.Instance.AttractContainer.Cards.Count);

			// Dealing empties the attract layout into the starting deck and locks selection to the
			// input screen until the click to continue.
			Click("Deal");
			Assert.Empty(DeckManager.Instance.AttractContainer.Cards);
			Assert.Equal(collection, DeckManager.Instance.StartingDeck.Cards.Count);
			Assert.Same(UIManager.Instance.InputScreen.GetComponent<UISelectableGroup>(), UISelectionManager.Instance.LockedGroup);

			Click("ClickToContinue");
			Card courtCard = DeckManager.Instance.ZoomContainer.Cards.Single();
			Assert.Equal("court_card", courtCard.CardData.Id);

			Click("court_card");
			Assert.IsType<GameState_Map>(Game.Instance.ActiveGameState);
			MapLayout layout = Map.Instance.MapLayout;
			// The new dungeon has two levels. Its first map has a stair at the entry and at (1,
			// 0), an encounter card at (0, 1), and four encounter cards left in the deck.
			Assert.Equal(2, DungeonManager.Instance.Dungeon.DungeonLevels.Count);
			Assert.IsType<StairCard>(layout.Entry.TopCard);
			Assert.StartsWith("encounter_card_", layout.GetSlot(new Vector2(0f, 1f)).TopCard.CardData.Id);
			Assert.IsType<StairCard>(layout.GetSlot(new Vector2(1f, 0f)).TopCard);
			Assert.Equal(4, DeckManager.Instance.EncounterDeck.Cards.Count);
			Assert.Same(layout.Entry, Map.Instance.PlayerCounter.CurrentSlot);
			Assert.Equal(1, Player.Instance.LevelAttempts);
			Assert.Same(Map.Instance.SelectableGroup, UISelectionManager.Primary.SelectableGroup);
			Assert.NotNull(ProfileUtils.LoadPlayerProfile().SaveData);
			Assert.True(!errors.ToString().Contains("Exception"), errors.ToString());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
