using System;
using System.IO;
using UnityEngine;
using Xunit;
using static TestGame;

public class PauseMenuTests
{
	/// <summary>
	/// Boots a new profile, clicks the splash and presses Escape, which opens the pause menu.
	/// </summary>
	internal static void BootToPause(string a_dataPath)
	{
		Host.Reset();
		Assert.True(Program.Boot(a_dataPath, TextWriter.Null));
		Assert.True(Program.Click());
		Key("Escape");
		Assert.Equal("PauseMenu", Open(MenuManager.StackPriority.Secondary).name);
	}

	internal static Menu Open(MenuManager.StackPriority a_priority)
	{
		return MenuManager.Instance.CurrentMenu(a_priority);
	}

	[Fact]
	public void EscapePausesForfeitingAFightOnConfirmKillsThePlayerAndExitQuitsOnlyOnConfirm()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "pause_" + Guid.NewGuid().ToString("N"));
		try
		{
			PlayToMap(dataPath);
			StringWriter errors = CaptureErrors();
			Key("Escape");
			Assert.Equal("PauseMenu", Open(MenuManager.StackPriority.Secondary).name);
			Assert.True(MenuManager.Instance.Paused);
			Assert.Equal(0f, Time.timeScale);
			Key("Escape");
			Assert.Null(Open(MenuManager.StackPriority.Secondary));

			TestGame.Click("MapLayoutSlot (0, 1)");
			TestGame.Click("1");
			TestGame.Click("Fight");
			Key("Escape");
			Assert.IsType<GameState_Level_Pause>(Game.Instance.ActiveGameState);
			Assert.Equal(0f, Time.timeScale);
			TestGame.Click("forfeit");
			TestGame.Click("OK");
			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Post));
			Program.Settle();
			Assert.True(Player.Instance.Forfeit);
			Assert.Equal(PlayerDeathType.Forfeit, Player.Instance.DeathType);
			Assert.Null(ProfileUtils.LoadPlayerProfile().SaveData);
			Assert.Null(Open(MenuManager.StackPriority.Dialogue));
			Assert.Null(Open(MenuManager.StackPriority.Secondary));

			TestGame.Click("ClickToContinue");
			Assert.IsType<GameState_Attract>(Game.Instance.ActiveGameState);
			Assert.True(!errors.ToString().Contains("Exception"), errors.ToString());

			Key("Escape");
			TestGame.Click("exit");
			TestGame.Click("Cancel");
			Assert.False(Host.QuitRequested);
			Assert.Null(Open(MenuManager.StackPriority.Dialogue));
			TestGame.Click("exit");
			TestGame.Click("OK");
			Assert.True(Host.QuitRequested);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
