using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static TestGame;

public class DevCombatRunTests
{
	/// <summary>
	/// A first launch saves a profile; then the editor opens the combat level in a dev run, with
	/// card_table loaded along: Init skips the menus and the profile setup and goes straight into
	/// the level, which applies its dev settings (the monster card's spawner, 100 health) and spawns
	/// the player.
	/// </summary>
	[Fact]
	public void ADevRunBootsStraightIntoTheLevelWithTheDevSettingsApplied()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "devrun_" + Guid.NewGuid().ToString("N"));
		StringWriter errors = new StringWriter();
		try
		{
			Relaunch(dataPath);
			Host.Reset();
			CaptureErrors(errors);
			Game.IsDevRun = true;
			Host.RegisterLevel(CardTableLevel.LevelName, CardTableLevel.Build);
			CardTableLevel.RegisterLevels();
			Application.LoadLevel(CardTableLevel.LevelName);
			Application.LoadLevelAdditive(CardTableLevel.CombatLevelName);
			Host.RunFrames(1);
			List<string> states = new List<string>();
			Game.Instance.OnGameStateEntered += a_state => states.Add(a_state.GetType().Name);

			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Level_Play));

			Assert.Equal(new[] { "GameState_Init", "GameState_Level_In", "GameState_Level_Play" }, states);
			Assert.Null(MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Primary));
			Level level = LevelManager.Instance.CurrentLevel;
			Assert.NotNull(PlayerController.Instance);
			Assert.Equal(100f, Player.Instance.Health);
			Assert.Equal(100f, (float)Player.Instance.MaxHealth);
			AISpawner spawner = Assert.Single(CombatEncounter.Instance.Spawners);
			Assert.Equal(level.GetAISpawner(0).position, spawner.transform.position);
			Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<AI>() != null));
			Assert.True(CombatEffect.CanProcess);
			Assert.DoesNotContain("Exception", errors.ToString());
		}
		finally
		{
			Game.IsDevRun = false;
			EndBoot(dataPath);
		}
	}
}
