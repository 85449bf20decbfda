using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Domain.Model.Data;
using UnityEngine;
using Xunit;
using static TestGame;

public class CombatTests
{
	class Blow : ICombatEffectContainer
	{
		public Targetable Source { get; set; }
		public Transform Effects { get; set; }
		public CombatCategory Category { get { return CombatCategory.Melee; } }
		public CombatStage Stage { get { return CombatStage.Start; } }
		public Model Model { get { return null; } }
		public EffectSet EffectSet { get { return null; } }
		public IEnumerable<CombatEffect> CombatEffects { get { return Effects.GetChildren<CombatEffect>(); } }
		public CombatSourceInfo CombatSourceInfo { get { return null; } }
		public bool IsBlockable { get { return false; } }
		public bool IsInterceptable { get { return false; } }
	}

	static GameObject Prefab(string a_name)
	{
		GameObject gameObject = new GameObject(a_name);
		Host.MarkPrefab(gameObject);
		return gameObject;
	}

	static void Fighter<T>(GameObject a_gameObject, TeamType a_team) where T : Controller
	{
		Targetable targetable = a_gameObject.AddComponent<Targetable>();
		Set(targetable, "m_team", a_team);
		Destroyable destroyable = a_gameObject.AddComponent<Destroyable>();
		Set(destroyable, "m_onDestroyActivate", new Transform[0]);
		Set(destroyable, "m_onDestroyDeactivate", new Transform[0]);
		Set(a_gameObject.AddComponent<T>(), "m_materialEvents", new Controller.MaterialEvent[0]);
	}

	/// <summary>
	/// A player prefab whose one attack deals 60 damage, as Level_In's player prefab, and a level with one AI spawner
	/// marker. Returns the player's attack.
	/// </summary>
	static PlayerCombatAttack SpawnPlayer()
	{
		GameObject playerPrefab = Prefab("PlayerController");
		Fighter<PlayerController>(playerPrefab, TeamType.Player);
		PlayerCombat combat = Child("Combat", playerPrefab).AddComponent<PlayerCombat>();
		PlayerCombatAttack attack = Child("Attack", combat.gameObject).AddComponent<PlayerCombatAttack>();
		Set(Child("Damage", attack.gameObject).AddComponent<CombatEffectDamage>(), "m_amount", 60f);
		Set(combat, "m_tiers", new[] { new PlayerCombat.Tier { HitCount = 1, Attacks = new[] { attack } } });
		Set(playerPrefab.GetComponent<PlayerController>(), "m_combat", combat);
		Set(playerPrefab.GetComponent<PlayerController>(), "m_inventory", Child("Inventory", playerPrefab).AddComponent<Inventory>());

		Level level = new GameObject("Level").AddComponent<Level>();
		Set(level, "m_aiSpawns", new[] { new GameObject("AISpawn").transform });
		new GameObject("LevelManager").AddComponent<LevelManager>();
		UnityEngine.Object.Instantiate(playerPrefab);
		PlayerController.Instance.Inventory.Init(Player.Instance.InventoryData);
		return PlayerController.Instance.Combat.GetNextAttack();
	}

	static AISpawner SpawnerPrefab()
	{
		GameObject aiPrefab = Prefab("Monster");
		aiPrefab.AddComponent<AI>();
		Fighter<AIController>(aiPrefab, TeamType.Enemy);
		GameObject spawnerPrefab = Prefab("Spawner");
		AISpawnerSimple spawner = spawnerPrefab.AddComponent<AISpawnerSimple>();
		Set(spawner, "m_templates", new[] { new AISpawner.Template { Prefab = aiPrefab.GetComponent<AI>(), Source = spawnerPrefab.transform } });
		return spawner;
	}

	static Encounter StartEncounter()
	{
		Encounter encounter = new GameObject("Encounter").AddComponent<Encounter>();
		encounter.Id = "combat";
		Encounter.OnEncounterStarted = a_encounter => { };
		encounter.StartingEvent = Child("Event", encounter.gameObject).AddComponent<EncounterEvent>();
		encounter.Init(null);
		encounter.SetNextEvent();
		return encounter;
	}

	static void GiveCombatContainer(Hand a_hand, string a_field)
	{
		GameObject gameObject = new GameObject(a_field);
		gameObject.SetActive(false);
		Set(gameObject.AddComponent<CardContainer>(), "m_layoutPrefab", a_hand.LayoutPrefab);
		gameObject.SetActive(true);
		Set(a_hand, a_field, gameObject.GetComponent<CardContainer>());
	}

	/// <summary>
	/// What GameState_Level_In does for a fight once the player stands in the level.
	/// </summary>
	static void BuildCombat(Encounter a_encounter, AISpawner a_spawnerPrefab)
	{
		CombatEffect.CanProcess = true;
		a_encounter.CombatEncounterData = new CombatEncounter.Data();
		a_encounter.CombatEncounterData.Spawners.Add(a_spawnerPrefab);
		UIManager ui = UIManager.Instance;
		Set(ui, "m_camera2D", new GameObject("Camera2D").AddComponent<Camera>());
		Set(ui, "m_camera3D", new GameObject("Camera3D").AddComponent<Camera>());
		Set(ui, "m_combatHUD", new GameObject("CombatHUD").AddComponent<UITween>());
		FadeUITexture blackFade = new GameObject("BlackFade").AddComponent<FadeUITexture>();
		Set(blackFade, "m_texture", blackFade.gameObject.AddComponent<UITexture>());
		Set(ui, "m_blackFade", blackFade);
		Set(Game.Instance.GetComponentsInChildren<GameState_Level_Out>(true)[0], "m_cardTableSky", new GameObject("Sky").AddComponent<mset.Sky>());
		new GameObject("PlayerCamera").AddComponent<Camera>().gameObject.AddComponent<PlayerCamera>();
		ui.gameObject.AddComponent<UICameraAlignment>().Init(ui.Camera3D.transform, PlayerCamera.Instance.transform);
		DeckManager deckManager = DeckManager.Instance;
		foreach (Hand hand in new Hand[] { deckManager.PlayerStatHand, deckManager.PlayerEquipmentHand, deckManager.PlayerModifierHand })
		{
			GiveCombatContainer(hand, "m_combatContainer");
			hand.SendToCombatContainer();
		}
		foreach (string field in new[] { "m_combatWeaponContainer", "m_combatArtifactContainer", "m_combatRingContainer" })
		{
			GiveCombatContainer(deckManager.PlayerEquipmentHand, field);
		}
		CombatEncounterDescriptor.Create();
		CombatEncounterDescriptor.Instance.CombatEncounterData = a_encounter.CombatEncounterData;
		a_encounter.CombatEncounter = CombatEncounterDescriptor.Instance.InstantiateCombatEncounter();
		a_encounter.CombatEncounter.CreateSpawner(0);
	}

	[Fact]
	public void ThePlayersAttacksKillTheMonsterAndTheWonFightLeavesTheLevel()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "combat_" + Guid.NewGuid().ToString("N"));
		StringWriter errors = new StringWriter();
		try
		{
			Host.Reset();
			BootToMap(dataPath);
			CaptureErrors(errors);
			Card card = CardManager.Instance.BuildCard(CardManager.Instance.GetCardById("encounter_card_1"), DeckManager.Instance.PlayerStatHand);
			PlayerCombatAttack attack = SpawnPlayer();
			Encounter encounter = StartEncounter();
			BuildCombat(encounter, SpawnerPrefab());
			Host.RunFrames(3);
			Assert.Same(DeckManager.Instance.PlayerStatHand.CombatContainer, card.Container);
			AI monster = UnityEngine.Object.FindObjectOfType<AI>();
			Destroyable health = monster.GetComponent<Destroyable>();
			CombatTarget target = new CombatTarget(monster.GetComponent<Targetable>());

			attack.Use();
			CombatEffect.Apply(attack, target, PlayerController.Instance.transform);
			attack.OnHit();
			Assert.Equal(40f, health.CurrentHealth);
			Assert.Null(Game.Instance.ActiveGameState as GameState_Level_Out);

			CombatEffect.Apply(attack, target, PlayerController.Instance.transform);
			Assert.True(health.IsDead);
			Host.RunFrames(1);

			Assert.Empty(CombatEncounter.Instance.Spawners);
			Assert.True(CombatEncounter.Instance.EncounterCompleteContext.Success);
			Assert.Same(monster.gameObject, CombatEncounter.Instance.EncounterCompleteContext.FinalObject);
			Assert.IsType<GameState_Level_Out>(Game.Instance.ActiveGameState);

			Host.RunFrames(300);
			Assert.IsType<GameState_Map>(Game.Instance.ActiveGameState);
			Assert.False(CombatEffect.CanProcess);
			Assert.Same(DeckManager.Instance.PlayerStatHand, card.Container);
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
		try
		{
			Host.Reset();
			BootToMap(dataPath);
			SpawnPlayer();
			BuildCombat(StartEncounter(), SpawnerPrefab());
			Host.RunFrames(3);
			AI monster = UnityEngine.Object.FindObjectOfType<AI>();
			GameObject claws = new GameObject("Claws");
			Set(Child("Damage", claws).AddComponent<CombatEffectDamage>(), "m_amount", 100f);
			Blow blow = new Blow { Source = monster.GetComponent<Targetable>(), Effects = claws.transform };

			CombatEffect.Apply(blow, new CombatTarget(PlayerController.Instance.GetComponent<Targetable>()), monster.transform);

			Assert.True(PlayerController.Instance.GetComponent<Destroyable>().IsDead);
			Assert.False(CombatEncounter.Instance.EncounterCompleteContext.Success);
			Assert.Same(monster.gameObject, CombatEncounter.Instance.EncounterCompleteContext.FinalObject);
			Assert.IsType<GameState_Level_Out>(Game.Instance.ActiveGameState);
			Assert.NotEmpty(CombatEncounter.Instance.Spawners);
			Assert.Equal(0f, Player.Instance.Health);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
