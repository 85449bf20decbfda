using System;
using System.IO;
using UnityEngine;
using Xunit;
using static TestGame;

public class AttractTests
{
	static void Click(UISelectable a_selectable)
	{
		a_selectable.OnClick();
	}

	[Fact]
	public void ANewProfilesDealGoesToTheStartingDeckAndTheRevealedCourtCardStartsTheRun()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "attract_" + Guid.NewGuid().ToString("N"));
		StringWriter errors = new StringWriter();
		try
		{
			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			CaptureErrors(errors);
			Assert.True(Program.Click());
			Assert.IsType<GameState_Attract>(Game.Instance.ActiveGameState);
			int collection = Player.Instance.CardSet.Cards.Count;
			Host.RunFrames(5);
			Assert.Equal(collection, DeckManager.Instance.AttractContainer.Cards.Count);

			Click(UnityEngine.Object.FindObjectOfType<AttractScreen>().Selectable);
			InputScreen inputScreen = UIManager.Instance.InputScreen;
			UISelectableGroup continueGroup = inputScreen.GetComponent<UISelectableGroup>();
			Assert.True(RunUntil(() => UISelectionManager.Instance.LockedGroup == continueGroup));
			Assert.Empty(DeckManager.Instance.AttractContainer.Cards);
			Assert.Equal(collection, DeckManager.Instance.StartingDeck.Cards.Count);

			Click(continueGroup.InitialSelection);
			ZoomContainer zoom = DeckManager.Instance.ZoomContainer;
			Assert.True(RunUntil(() => zoom.Cards.Count == 1));
			Card courtCard = zoom.TopCard;
			Assert.Same(CourtCardManager.Instance.CurrentCourtCard.CardData.Id, courtCard.CardData.Id);

			Assert.True(RunUntil(() => !courtCard.MotionController.IsMoving));
			Assert.DoesNotContain("Exception", errors.ToString());
			Click(courtCard.Selectable);
			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Map));
			Assert.Contains(courtCard, DeckManager.Instance.StartingDeck.Cards);

			Assert.True(RunUntil(() => Map.Instance.MapLayout != null && Map.Instance.PlayerCounter.CurrentSlot == Map.Instance.MapLayout.Entry));
			MapLayout layout = Map.Instance.MapLayout;
			Assert.Single(DungeonManager.Instance.Dungeon.DungeonLevels);
			Assert.Equal(3, layout.Slots.Count);
			Assert.All(layout.Slots, s => Assert.NotNull(s.TopCard));
			Assert.IsType<StairCard>(layout.Entry.TopCard);
			Assert.Contains(layout.Slots, s => s.TopCard.CardData.Id == "boss_card");
			Assert.True(!errors.ToString().Contains("Exception"), errors.ToString());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
