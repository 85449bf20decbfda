using System;
using System.IO;
using System.Linq;
using Domain.Model.Data;
using UnityEngine;
using Xunit;
using static TestGame;

public class ExploreMapTests
{
	static void ClickAndSettle(MapLayoutSlot a_slot)
	{
		SaveData saved = ProfileManager.Instance.Profile.SaveData;
		a_slot.Selectable.OnClick();
		Assert.True(RunUntil(() => ProfileManager.Instance.Profile.SaveData != saved));
	}

	[Fact]
	public void MovesEatFoodOrStarveAndTheSavedMapResumesWhereTheCounterStands()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "explore_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			StringWriter errors = CaptureErrors();
			StartRunTests.StartRun(1);
			MapLayout layout = Map.Instance.MapLayout;
			MapLayoutSlot below = layout.GetSlot(new Vector2(0f, 1f));
			((EncounterCard)below.TopCard).Complete = true;
			Player player = Player.Instance;
			player.Food = 1;

			ClickAndSettle(below);
			Assert.Same(below, Map.Instance.PlayerCounter.CurrentSlot);
			Assert.Equal(0, player.Food);
			Assert.Equal(10f, player.Health);

			ClickAndSettle(layout.Entry);
			Assert.Same(layout.Entry, Map.Instance.PlayerCounter.CurrentSlot);
			Assert.Equal(9f, player.Health);
			string[] cards = layout.Slots.Select(s => s.TopCard.CardData.InstanceId).ToArray();
			Assert.DoesNotContain("Exception", errors.ToString());

			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			StartRunTests.SetUpRun(1);
			Assert.True(Program.Click());
			Assert.IsType<GameState_Map>(Game.Instance.ActiveGameState);
			Host.RunFrames(30);

			layout = Map.Instance.MapLayout;
			Assert.Equal(cards, layout.Slots.Select(s => s.TopCard.CardData.InstanceId));
			Assert.Same(layout.Entry, Map.Instance.PlayerCounter.CurrentSlot);
			Assert.Equal(2, Map.Instance.PlayerCounter.MoveCounter);
			Assert.Equal(9f, Player.Instance.Health);
			Assert.Equal(0, Player.Instance.Food);
			Assert.DoesNotContain("Exception", errors.ToString());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
