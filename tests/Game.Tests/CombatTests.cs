using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static TestGame;

public class CombatTests
{
	/// <summary>
	/// A monster's blow, as its melee action lands it.
	/// </summary>
	class Blow : MonoBehaviour, ICombatEffectContainer
	{
		public Targetable Source { get; set; }
		public CombatCategory Category { get { return CombatCategory.Melee; } }
		public CombatStage Stage { get { return CombatStage.Start; } }
		public Model Model { get { return null; } }
		public EffectSet EffectSet { get { return null; } }
		public IEnumerable<CombatEffect> CombatEffects { get { return transform.GetChildren<CombatEffect>(); } }
		public CombatSourceInfo CombatSourceInfo { get { return null; } }
		public bool IsBlockable { get { return false; } }
		public bool IsInterceptable { get { return false; } }
	}

	/// <summary>
	/// A new run's first map, its encounter's "Fight" chosen: the monster card is drawn and the
	/// fight's level loaded, up to play. Returns the monster.
	/// </summary>
	static AI Fight(string a_dataPath)
	{
		PlayToMap(a_dataPath);
		Click("MapLayoutSlot (0, 1)");
		Click("1");
		Click("Fight");
		Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Level_Play));
		return UnityEngine.Object.FindObjectOfType<AI>();
	}

	/// <summary>
	/// What the player's attack does when it lands on the target (the physics cast that finds the
	/// target finds nothing here).
	/// </summary>
	internal static void Hit(Targetable a_target)
	{
		PlayerCombatAttack attack = PlayerController.Instance.Combat.GetNextAttack();
		attack.Use();
		CombatEffect.Apply(attack, new CombatTarget(a_target), PlayerController.Instance.transform);
		attack.OnHit();
	}

	[Fact]
	public void ThePlayersAttacksKillTheMonsterAndTheWonFightLeavesTheLevel()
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

			Hit(monster.GetComponent<Targetable>());
			Assert.Equal(70f, health.CurrentHealth);
			Assert.Equal(1, combat.CurrentTier);
			Hit(monster.GetComponent<Targetable>());
			Hit(monster.GetComponent<Targetable>());
			Assert.Equal(2, combat.CurrentTier);
			Assert.IsType<GameState_Level_Play>(Game.Instance.ActiveGameState);
			Hit(monster.GetComponent<Targetable>());
			Assert.True(health.IsDead);
			Host.RunFrames(1);

			Assert.True(CombatEncounter.Instance.EncounterCompleteContext.Success);
			Assert.Same(monster.gameObject, CombatEncounter.Instance.EncounterCompleteContext.FinalObject);
			Assert.IsType<GameState_Level_Out>(Game.Instance.ActiveGameState);
			Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<GloryCamera>() != null));
			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Map));
			Assert.True(hud.IsHidden);
			Assert.Null(PlayerController.Instance);
			Assert.False(CombatEffect.CanProcess);
			Assert.DoesNotContain("Exception", errors.ToString());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}

	[Fact]
	public void AMonstersBlowThatKillsThePlayerFailsTheFight()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "combat_" + Guid.NewGuid().ToString("N"));
		StringWriter errors = new StringWriter();
		try
		{
			AI monster = Fight(dataPath);
			CaptureErrors(errors);
			Blow blow = new GameObject("Claws").AddComponent<Blow>();
			blow.Source = monster.GetComponent<Targetable>();
			Set(Child<CombatEffectDamage>("Damage", blow), "m_amount", 100f);

			CombatEffect.Apply(blow, new CombatTarget(PlayerController.Instance.GetComponent<Targetable>()), monster.transform);

			Assert.True(PlayerController.Instance.GetComponent<Destroyable>().IsDead);
			Assert.False(CombatEncounter.Instance.EncounterCompleteContext.Success);
			Assert.IsType<GameState_Level_Out>(Game.Instance.ActiveGameState);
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
