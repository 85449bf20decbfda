using System;
using System.IO;
using System.Linq;
using Domain.Model.Data;
using UnityEngine;
using Xunit;
using static TestGame;

public class StartTests
{
	[Fact]
	public void FirstBootWritesAProfileAndShowsTheSplashSecondBootLoadsIt()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "start_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));

			string profilePath = ProfileUtils.GetPlayerProfilePath();
			Assert.StartsWith(dataPath, profilePath);
			Assert.True(File.Exists(profilePath));
			ProfileData saved = ProfileUtils.LoadPlayerProfile();
			Assert.NotEmpty(saved.CardSetData.CardData);
			GameState splash = Game.Instance.ActiveGameState;
			Assert.IsType<GameState_AlphaSplash>(splash);
			Menu splashMenu = MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Primary);
			Assert.Equal("AlphaSplashMenu", splashMenu.name);
			Assert.True(splashMenu.Open);

			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));

			ProfileData loaded = ProfileManager.Instance.Profile;
			Assert.Equal(saved.CreationDateUTC, loaded.CreationDateUTC);
			Assert.Equal(saved.CardSetData.CardData.Select(c => c.InstanceId), loaded.CardSetData.CardData.Select(c => c.InstanceId));
			Assert.IsType<GameState_AlphaSplash>(Game.Instance.ActiveGameState);

			SaveData saveData = new SaveData();
			saveData.DungeonData.DungeonLevelData.Add(new DungeonLevelData { MapLayoutId = DungeonManager.Instance.MapLayouts[0].name });
			saveData.MapData.MapSlotData.Add(new MapSlotData());
			saveData.MapData.PreviousSlotIndex = -1;
			saveData.PlayerData.MaxHealth = saveData.PlayerData.Health = 10f;
			loaded.SaveData = saveData;
			ProfileManager.Instance.Save();

			Host.Reset();
			StringWriter errors = CaptureErrors();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			Assert.True(Program.Click());
			Assert.IsType<GameState_Map>(Game.Instance.ActiveGameState);
			Host.RunFrames(30);
			Assert.Equal(10f, Player.Instance.Health);
			Assert.Same(Map.Instance.MapLayout.Slots[0], Map.Instance.PlayerCounter.CurrentSlot);
			Assert.DoesNotContain("Exception", errors.ToString());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
