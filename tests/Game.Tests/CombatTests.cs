/*
 * Plays a real fight from the first map's encounter, once won by the player's attacks and once
 * lost by standing still. Each is followed through the level's exit to the map or to
 * GameState_Post. Errors are captured only after the fight is loaded, and any exception logged
 * after that fails the test.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static TestGame;

public class CombatTests
{
	/// <summary>
	/// A new run's first map, its encounter's "Fight" chosen: the monster card is drawn and the
	/// fight's level loaded, up to play. Returns the monster.
	/// </summary>
	static AI Fight(string a_dataPath)
	{
		PlayToEncounter(a_dataPath);
		Click("Fight");
		Assert.IsType<GameState_Level_Play>(Game.Instance.ActiveGameState);
		return UnityEngine.Object.FindObjectOfType<AI>();
	}

	[Fact]
	public void ThePlayersAttacksByKeysKillTheMonsterAndTheWonFightLeavesTheLevel()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "combat_" + Guid.NewGuid().ToString("N"));
		StringWriter errors = new StringWriter();
		try
		{
			AI monster = Fight(dataPath);
			CaptureErrors(errors);
			UITween hud = (UITween)UIManager.Instance.CombatHUD;
			Assert.False(hud.IsHidden);
			Assert.DoesNotContain(Program.Clickable(), a_item => a_item.name == "Continue");
			Destroyable health = monster.GetComponent<Destroyable>();
			PlayerCombat combat = PlayerController.Instance.Combat;

			// Each Mouse0 press is an attack: after one, the monster is at 70 health and the combo
			// at tier 1; after three, it is at tier 2.
			Key("Mouse0");
			Assert.Equal(70f, health.CurrentHealth);
			Assert.Equal(1, combat.CurrentTier);
			Key("Mouse0");
			Key("Mouse0");
			Assert.Equal(2, combat.CurrentTier);
			Assert.IsType<GameState_Level_Play>(Game.Instance.ActiveGameState);
			// Presses attack once more and runs frames until the monster is dead; one more frame
			// lets the encounter complete.
			Host.PressKey("Mouse0");
			Assert.True(RunUntil(() => health.IsDead));
			Host.RunFrames(1);

			Assert.True(CombatEncounter.Instance.EncounterCompleteContext.Success);
			Assert.Same(monster.gameObject, CombatEncounter.Instance.EncounterCompleteContext.FinalObject);
			Assert.IsType<GameState_Level_Out>(Game.Instance.ActiveGameState);
			Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<GloryCamera>() != null));
			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Map));
			// Back on the map, the combat HUD is hidden, the player controller is gone and combat
			// effects are no longer processed. After settling, the encounter is gone and its card
			// is marked complete.
			Assert.True(hud.IsHidden);
			Assert.Null(PlayerController.Instance);
			Assert.False(CombatEffect.CanProcess);
			Program.Settle();
			Assert.Null(Encounter.Instance);
			Assert.True(((EncounterCard)Map.Instance.MapLayout.LastSelectedSlot.TopCard).Complete);
			Assert.Contains(Program.Clickable(), a_item => a_item.name == "MapLayoutSlot (0, 0)");
			Assert.DoesNotContain("Exception", errors.ToString());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}

	[Fact]
	public void APlayerWhoStaysInReachWithoutAttackingDiesOfTheMonstersBlows()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "combat_" + Guid.NewGuid().ToString("N"));
		StringWriter errors = new StringWriter();
		try
		{
			AI monster = Fight(dataPath);
			CaptureErrors(errors);
			float health = Player.Instance.Health;
			Assert.True(RunUntil(() => Player.Instance.Health < health));
			// Each blow costs the player exactly one health.
			Assert.Equal(health - 1f, Player.Instance.Health);

			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Level_Out));
			Assert.True(PlayerController.Instance.GetComponent<Destroyable>().IsDead);
			Assert.False(CombatEncounter.Instance.EncounterCompleteContext.Success);
			// The lost fight leaves its spawners in place and ends in GameState_Post, with the
			// death recorded as from wounds.
			Assert.NotEmpty(CombatEncounter.Instance.Spawners);
			Assert.Equal(0f, Player.Instance.Health);
			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Post));
			Assert.Equal(PlayerDeathType.Wounds, Player.Instance.DeathType);
			Assert.DoesNotContain("Exception", errors.ToString());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
