using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static TestGame;

public class DevCombatRunTests
{
	static GameObject Prefab(string a_name)
	{
		GameObject gameObject = new GameObject(a_name);
		Host.MarkPrefab(gameObject);
		return gameObject;
	}

	static Destroyable AddDestroyable(GameObject a_gameObject)
	{
		Destroyable destroyable = a_gameObject.AddComponent<Destroyable>();
		Set(destroyable, "m_onDestroyActivate", new Transform[0]);
		Set(destroyable, "m_onDestroyDeactivate", new Transform[0]);
		return destroyable;
	}

	static PlayerController PlayerControllerPrefab()
	{
		GameObject prefab = Prefab("PlayerController");
		Set(prefab.AddComponent<Targetable>(), "m_team", TeamType.Player);
		AddDestroyable(prefab);
		Set(prefab.AddComponent<Actor>(), "m_behaviourTreePrefab", Prefab("BehaviourTree").AddComponent<BehaviourTree>());
		PlayerController controller = prefab.AddComponent<PlayerController>();
		Set(controller, "m_materialEvents", new Controller.MaterialEvent[0]);
		Set(controller, "m_inventory", Child("Inventory", prefab).AddComponent<Inventory>());
		PlayerCombat combat = Child("Combat", prefab).AddComponent<PlayerCombat>();
		PlayerCombatAttack attack = Child("Attack", combat.gameObject).AddComponent<PlayerCombatAttack>();
		Set(combat, "m_tiers", new[] { new PlayerCombat.Tier { HitCount = 1, Attacks = new[] { attack } } });
		Set(controller, "m_combat", combat);
		return controller;
	}

	static AISpawner SpawnerPrefab()
	{
		GameObject monster = Prefab("Monster");
		monster.AddComponent<AI>();
		Set(monster.AddComponent<Targetable>(), "m_team", TeamType.Enemy);
		AddDestroyable(monster);
		Set(monster.AddComponent<AIController>(), "m_materialEvents", new Controller.MaterialEvent[0]);
		GameObject spawnerPrefab = Prefab("Spawner");
		AISpawnerSimple spawner = spawnerPrefab.AddComponent<AISpawnerSimple>();
		Set(spawner, "m_templates", new[] { new AISpawner.Template { Prefab = monster.GetComponent<AI>(), Source = spawnerPrefab.transform } });
		return spawner;
	}

	/// <summary>
	/// A dev combat scene: card_table and a level holding its spawn points and the dev settings
	/// (one spawner, 42 health), booted with IsDevRun set over a saved profile; Init skips the menus
	/// and the profile setup and goes straight into the level, which applies the settings and
	/// spawns the player.
	/// </summary>
	[Fact]
	public void ADevRunBootsStraightIntoTheLevelWithTheDevSettingsApplied()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "devrun_" + Guid.NewGuid().ToString("N"));
		StringWriter errors = new StringWriter();
		Transform aiSpawn = null;
		try
		{
			Host.Reset();
			Game.IsDevRun = true;
			CaptureErrors(errors);
			Host.DataPath = dataPath;
			BuildStamp buildStamp = new BuildStamp();
			buildStamp.InitialiseStamp();
			Host.RegisterResource(BuildStamp.resourceLocation, buildStamp);
			ProfileUtils.SavePlayerProfile(ProfileUtils.New());
			Host.RegisterLevel(CardTableLevel.LevelName, CardTableLevel.Build);
			AISpawner spawnerPrefab = SpawnerPrefab();
			Host.RegisterLevel("dev_combat", () =>
			{
				Level level = new GameObject("Level").AddComponent<Level>();
				aiSpawn = Child("AISpawn", level.gameObject).transform;
				aiSpawn.position = new Vector3(1f, 0f, 2f);
				Transform playerSpawn = Child("PlayerSpawn", level.gameObject).transform;
				playerSpawn.position = new Vector3(3f, 0f, 4f);
				Set(level, "m_spawnSets", new[] { new SpawnSet { PlayerSpawn = playerSpawn, AISpawns = new[] { aiSpawn } } });
				new GameObject("PlayerCamera").AddComponent<Camera>().gameObject.AddComponent<PlayerCamera>();
				DevLevelSettings settings = level.gameObject.AddComponent<DevLevelSettings>();
				Set(settings, "m_combatEncounterData", new CombatEncounter.Data { Spawners = new List<AISpawner> { spawnerPrefab } });
				Set(settings, "m_playerHealth", 42f);
			});
			Application.LoadLevel(CardTableLevel.LevelName);
			Application.LoadLevelAdditive("dev_combat");
			Host.RunFrames(1);
			Set(Game.Instance, "m_globalSingletonPrefabs", new[] { Prefab("ProfileManager").AddComponent<ProfileManager>().gameObject, Prefab("LevelManager").AddComponent<LevelManager>().gameObject });
			Set(Game.Instance.GetComponentsInChildren<GameState_Level_In>(true)[0], "m_playerControllerPrefab", PlayerControllerPrefab());

			List<string> states = new List<string>();
			Game.Instance.OnGameStateEntered += a_state => states.Add(a_state.GetType().Name);
			for (int frame = 0; frame < 300 && !(Game.Instance.ActiveGameState is GameState_Level_Play); ++frame)
			{
				Host.RunFrames(1);
			}

			Assert.Equal(new[] { "GameState_Init", "GameState_Level_In", "GameState_Level_Play" }, states);
			Assert.Null(MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Primary));
			Assert.Equal(new Vector3(3f, 0f, 4f), PlayerController.Instance.transform.position);
			Assert.Equal(42f, Player.Instance.Health);
			Assert.Equal(42f, (float)Player.Instance.MaxHealth);
			AISpawner spawner = Assert.Single(CombatEncounter.Instance.Spawners);
			Assert.Equal(aiSpawn.position, spawner.transform.position);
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
