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
	public void EscapePausesForfeitOnConfirmKillsThePlayerAndExitQuitsOnlyOnConfirm()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "pause_" + Guid.NewGuid().ToString("N"));
		try
		{
			PlayToMap(dataPath);
			Key("Escape");
			Assert.Equal("PauseMenu", Open(MenuManager.StackPriority.Secondary).name);
			Assert.True(MenuManager.Instance.Paused);
			Assert.Equal(0f, Time.timeScale);

			TestGame.Click("forfeit");
			TestGame.Click("OK");
			Assert.True(Player.Instance.Forfeit);
			Assert.Equal(PlayerDeathType.Forfeit, Player.Instance.DeathType);
			Assert.IsType<GameState_Post>(Game.Instance.ActiveGameState);
			Assert.Null(Open(MenuManager.StackPriority.Dialogue));
			Assert.Null(Open(MenuManager.StackPriority.Secondary));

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
