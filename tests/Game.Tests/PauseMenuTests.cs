/*
 * Checks pausing. BootToPause reaches the pause menu from a fresh boot for use by other tests. On
 * the map, Escape pauses with time scale 0 and a second Escape resumes. In a fight, forfeiting
 * from the level pause kills the player and clears the saved run. Exit quits only after OK.
 */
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
		Relaunch(a_dataPath);
		Assert.True(Program.Click());
		Key("Escape");
		Assert.Equal("PauseMenu", MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Secondary).name);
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
			Assert.Equal("PauseMenu", MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Secondary).name);
			Assert.True(MenuManager.Instance.Paused);
			// Pausing stops time by setting the time scale to 0.
			Assert.Equal(0f, Time.timeScale);
			Key("Escape");
			Assert.Null(MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Secondary));

			Click("MapLayoutSlot (0, 1)");
			Click("1");
			// Fight starts a level, so Escape now enters the level pause state instead of the
			// menu.
			Click("Fight");
			Key("Escape");
			Assert.IsType<GameState_Level_Pause>(Game.Instance.ActiveGameState);
			Assert.Equal(0f, Time.timeScale);
			Click("forfeit");
			Click("OK");
			// Forfeiting takes frames, so RunUntil waits for the post state and Settle lets the
			// panels finish.
			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Post));
			Program.Settle();
			Assert.True(Player.Instance.Forfeit);
			Assert.Equal(PlayerDeathType.Forfeit, Player.Instance.DeathType);
			// A forfeit leaves no saved run in the profile on disk.
			Assert.Null(ProfileUtils.LoadPlayerProfile().SaveData);
			Assert.Null(MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Dialogue));
			Assert.Null(MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Secondary));

			Click("ClickToContinue");
			Assert.IsType<GameState_Attract>(Game.Instance.ActiveGameState);
			// Passing the log as the message shows the exception text if this fails.
			Assert.True(!errors.ToString().Contains("Exception"), errors.ToString());

			Key("Escape");
			Click("exit");
			Click("Cancel");
			// Cancel leaves the quit unrequested and closes the dialogue.
			Assert.False(Host.QuitRequested);
			Assert.Null(MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Dialogue));
			Click("exit");
			Click("OK");
			Assert.True(Host.QuitRequested);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
