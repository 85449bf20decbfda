/*
 * Follows one run over the map. Each move eats one food and heals while food lasts. With no food,
 * a move costs health instead. The run is then relaunched and must resume with the same cards and
 * the counter on the entry slot. Next, the exit stairs lead to the next level, a scout there is
 * saved, and after a second relaunch the scouted food card is taken.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class ExploreMapTests
{
	[Fact]
	public void MovesEatFoodHealTheHurtThenStarveTheSavedMapResumesWhereTheCounterStandsAndTheExitStairsOfferedAgainAfterAContinueDealTheNextLevelWhereScoutedLootIsTaken()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "explore_" + Guid.NewGuid().ToString("N"));
		try
		{
			PlayToEncounter(dataPath);
			StringWriter errors = CaptureErrors();
			Click("Forage");
			Click("Continue");
			Player player = Player.Instance;
			Assert.Equal(new[] { 4, 9 }, new[] { player.Food, (int)player.Health });

			Click("MapLayoutSlot (0, 0)");
			// One move: food goes from 4 to 3 and health from 9 to 10.
			Assert.Equal(new[] { 3, 10 }, new[] { player.Food, (int)player.Health });
			for (int move = 0; move < 3; ++move)
			{
				Click(move % 2 == 0 ? "MapLayoutSlot (0, 1)" : "MapLayoutSlot (0, 0)");
			}
			// Three more moves alternate between two slots and use up the last 3 food.
			Assert.Equal(new[] { 0, 10 }, new[] { player.Food, (int)player.Health });
			Click("MapLayoutSlot (0, 0)");
			// With no food left, the move costs 1 health, from 10 to 9.
			Assert.Equal(9f, player.Health);
			MapLayout layout = Map.Instance.MapLayout;
			// The top card's instance id in each slot is kept, to compare with the layout after
			// relaunch.
			string[] cards = layout.Slots.Select(s => s.TopCard.CardData.InstanceId).ToArray();
			Assert.DoesNotContain("Exception", errors.ToString());

			Relaunch(dataPath);
			// The click passes the splash and resumes the saved run.
			Assert.True(Program.Click());
			Assert.IsType<GameState_Map>(Game.Instance.ActiveGameState);
			Program.Settle();

			layout = Map.Instance.MapLayout;
			Assert.Equal(cards, layout.Slots.Select(s => s.TopCard.CardData.InstanceId));
			Assert.Same(layout.Entry, Map.Instance.PlayerCounter.CurrentSlot);
			Assert.Equal(9f, Player.Instance.Health);
			Assert.Equal(0, Player.Instance.Food);
			Assert.Equal(3, Player.Instance.Gold);

			// The stairs are offered at (1, 0) twice. The first time, Continue passes them by;
			// after stepping away and back, Descend is chosen.
			Click("MapLayoutSlot (1, 0)");
			Click("1");
			Click("Continue");
			Click("MapLayoutSlot (0, 0)");
			Click("MapLayoutSlot (1, 0)");
			Click("1");
			Click("Descend");
			Click("Continue");
			Assert.Equal(1, DungeonManager.Instance.Dungeon.LevelIndex);
			Assert.Equal("boss_card", Map.Instance.MapLayout.GetSlot(new Vector2(1f, 0f)).TopCard.CardData.Id);

			// Scouting puts a food card beneath the boss card, which the saved run keeps; stepping
			// there zooms it and taking it gives its 2 food, less the 1 the move eats.
			Click("MapLayoutSlot (0, 1)");
			Click("1");
			Click("Scout");
			Click("Continue");
			Relaunch(dataPath);
			Assert.True(Program.Click());
			Click("MapLayoutSlot (0, 0)");
			Click("MapLayoutSlot (1, 0)");
			Click("food_card");
			Assert.Equal(1, Player.Instance.Food);
			Assert.DoesNotContain("Exception", errors.ToString());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
