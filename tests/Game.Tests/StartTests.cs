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
	public void FirstBootWritesAProfileAndShowsTheSplashSecondBootLoadsItAndTheSplashGoesOnToTheAttract()
	{
		// A fresh directory per run keeps this test from reading a profile left by another run.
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

			// Resetting the host before the second boot means the profile can only come from the
			// file the first boot wrote.
			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));

			ProfileData loaded = ProfileManager.Instance.Profile;
			// A matching creation date and the same card instance ids show the profile was loaded,
			// not created again.
			Assert.Equal(saved.CreationDateUTC, loaded.CreationDateUTC);
			Assert.Equal(saved.CardSetData.CardData.Select(c => c.InstanceId), loaded.CardSetData.CardData.Select(c => c.InstanceId));
			Assert.IsType<GameState_AlphaSplash>(Game.Instance.ActiveGameState);

			// Clicking the splash moves it on to the attract state.
			Assert.True(Program.Click());
			Assert.IsType<GameState_Attract>(Game.Instance.ActiveGameState);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
