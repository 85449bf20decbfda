using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static TestGame;

public class LevelPathTests
{
	static GameObject Prefab(string a_name)
	{
		GameObject gameObject = new GameObject(a_name);
		Host.MarkPrefab(gameObject);
		return gameObject;
	}

	static void GiveCombatContainer(Hand a_hand, string a_field)
	{
		GameObject gameObject = new GameObject(a_field);
		gameObject.SetActive(false);
		Set(gameObject.AddComponent<CardContainer>(), "m_layoutPrefab", a_hand.LayoutPrefab);
		gameObject.SetActive(true);
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		Set(a_hand, a_field, gameObject.GetComponent<CardContainer>());
	}

	static Dialogue TwoButtonDialogue()
	{
		GameObject root = new GameObject("TwoButtonDialogue");
		root.SetActive(false);
		Dialogue dialogue = PauseMenuTests.NewMenu<Dialogue>("Dialogue", root.transform, MenuManager.StackPriority.Dialogue);
		UISelectableItem ok = PauseMenuTests.Item("OK", dialogue.transform, UISelection.Category.Dialogue);
		UISelectableItem cancel = PauseMenuTests.Item("Cancel", dialogue.transform, UISelection.Category.Dialogue);
		PauseMenuTests.Group(dialogue.gameObject, ok, cancel);
		Set(dialogue, "m_optionOK", ok);
		Set(dialogue, "m_optionCancel", cancel);
		Host.MarkPrefab(root);
		root.SetActive(true);
		return dialogue;
	}

	/// <summary>
	/// Boots to a saved run on the map and gives the card table what the level states use: the
	/// level manager, the black fade, UI cameras, combat HUD, sky, the hands' combat containers,
	/// the player controller prefab and the level the table returns to.
	/// </summary>
	static void BootOnTheMap(string a_dataPath)
	{
		Host.Reset();
		TestGame.BootToMap(a_dataPath);
		Host.RegisterLevel("empty", () => { });
		UnityEngine.Object.DontDestroyOnLoad(new GameObject("LevelManager").AddComponent<LevelManager>().gameObject);
		UIManager ui = UIManager.Instance;
		Set(ui, "m_camera2D", Child<Camera>("Camera2D", ui.transform));
		Set(ui, "m_camera3D", Child<Camera>("Camera3D", ui.transform));
		Set(ui, "m_combatHUD", Child<UITween>("CombatHUD", ui.transform));
		FadeUITexture blackFade = Child<FadeUITexture>("BlackFade", ui.transform);
		Set(blackFade, "m_texture", blackFade.gameObject.AddComponent<UITexture>());
		Set(ui, "m_blackFade", blackFade);
		mset.Sky sky = Child<mset.Sky>("Sky", Game.Instance.transform);
		Set(Game.Instance.GetComponentsInChildren<GameState_Level_In>(true)[0], "m_cardTableSky", sky);
		Set(Game.Instance.GetComponentsInChildren<GameState_Level_Out>(true)[0], "m_cardTableSky", sky);
		Set(MenuManager.Instance, "m_defaultTwoButtonDialogue", TwoButtonDialogue());
		DeckManager deckManager = DeckManager.Instance;
		foreach (Hand hand in new Hand[] { deckManager.PlayerStatHand, deckManager.PlayerEquipmentHand, deckManager.PlayerModifierHand })
		{
			GiveCombatContainer(hand, "m_combatContainer");
		}
		foreach (string field in new[] { "m_combatWeaponContainer", "m_combatArtifactContainer", "m_combatRingContainer" })
		{
			GiveCombatContainer(deckManager.PlayerEquipmentHand, field);
		}

		GameObject playerPrefab = Prefab("PlayerController");
		Set(playerPrefab.AddComponent<Targetable>(), "m_team", TeamType.Player);
		Destroyable destroyable = playerPrefab.AddComponent<Destroyable>();
		Set(destroyable, "m_onDestroyActivate", new Transform[0]);
		Set(destroyable, "m_onDestroyDeactivate", new Transform[0]);
		Set(playerPrefab.AddComponent<Actor>(), "m_behaviourTreePrefab", Prefab("BehaviourTree").AddComponent<BehaviourTree>());
		PlayerController controller = playerPrefab.AddComponent<PlayerController>();
		Set(controller, "m_materialEvents", new Controller.MaterialEvent[0]);
		Set(controller, "m_inventory", Child("Inventory", playerPrefab).AddComponent<Inventory>());
		PlayerCombat combat = Child("Combat", playerPrefab).AddComponent<PlayerCombat>();
		PlayerCombatAttack attack = Child("Attack", combat.gameObject).AddComponent<PlayerCombatAttack>();
		Set(Child("Damage", attack.gameObject).AddComponent<CombatEffectDamage>(), "m_amount", 60f);
		Set(combat, "m_tiers", new[] { new PlayerCombat.Tier { HitCount = 1, Attacks = new[] { attack } } });
		Set(controller, "m_combat", combat);
		Set(Game.Instance.GetComponentsInChildren<GameState_Level_In>(true)[0], "m_playerControllerPrefab", controller);
	}

	/// <summary>
	/// A level with one spawn set (player spawn and one AI spawn) and the player camera.
	/// </summary>
	static Level BuildLevel()
	{
		Level level = new GameObject("Level").AddComponent<Level>();
		Set(level, "m_spawnSets", new[] { new SpawnSet { PlayerSpawn = Child("PlayerSpawn", level.gameObject).transform, AISpawns = new[] { Child("AISpawn", level.gameObject).transform } } });
		new GameObject("PlayerCamera").AddComponent<Camera>().gameObject.AddComponent<PlayerCamera>();
		return level;
	}

	/// <summary>
	/// An encounter on the map whose one event has one choice giving the result; choosing it
	/// preloads the result's scene and queues the result, as a click on the choice does.
	/// </summary>
	static EncounterEvent ChooseResult<T>(string a_sceneName, Action<T> a_setup) where T : EncounterEventResult
	{
		Encounter encounter = new GameObject("Encounter").AddComponent<Encounter>();
		encounter.Id = "level_path";
		Encounter.OnEncounterStarted = a_encounter => { };
		EncounterEvent encounterEvent = Child("Event", encounter.gameObject).AddComponent<EncounterEvent>();
		encounter.StartingEvent = encounterEvent;
		Choice choice = Child<Choice>("Choice", encounterEvent.transform);
		T result = Child<T>("Result", choice.transform);
		Scene scene = Child<Scene>("Scene", result.transform);
		Set(scene, "m_sceneName", a_sceneName);
		Set(result, "m_scene", scene);
		a_setup(result);
		choice.SuccessResult.EncounterEventResults.Add(result);
		encounterEvent.Choices.Add(choice);
		encounter.Init(null);
		encounter.SetNextEvent();
		encounterEvent.OnChoiceChosen(choice);
		return encounterEvent;
	}

	[Fact]
	public void LeavingAShopEnteredFromTheMapReturnsToTheMap()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "levelpath_" + Guid.NewGuid().ToString("N"));
		StringWriter errors = new StringWriter();
		try
		{
			BootOnTheMap(dataPath);
			CaptureErrors(errors);
			Host.RegisterLevel("shop_level", () =>
			{
				BuildLevel();
				GameObject root = new GameObject("Shop");
				root.SetActive(false);
				Shop shop = root.AddComponent<Shop>();
				root.AddComponent<Animation>();
				ShopSettings settings = root.AddComponent<ShopSettings>();
				Set(settings, "m_buyFoodCardPrefab", ShopTests.CardPrefab<FortuneCard>("shop_buy_food", 0));
				Set(shop, "m_shopSettings", settings);
				CardContainerLayout plain = ShopTests.Layout<CardContainerLayout>();
				Set(shop, "m_menuContainer", ShopTests.Container<CardContainer>("Menu", root.transform, ShopTests.Layout<ShopMenuLayout>()));
				Set(shop, "m_stockContainer", ShopTests.Container<ShopStockContainer>("Stock", root.transform, ShopTests.Layout<ShopStockLayout>()));
				foreach (string name in new[] { "Select", "Hidden", "MenuPile" })
				{
					Set(shop, "m_" + char.ToLower(name[0]) + name.Substring(1) + "Container", ShopTests.Container<CardContainer>(name, root.transform, plain));
				}
				root.SetActive(true);
			});
			UIDarken darken = Child<UIDarken>("Darken", UIManager.Instance.transform);
			FadeUITexture fade = darken.gameObject.AddComponent<FadeUITexture>();
			Set(fade, "m_texture", darken.gameObject.AddComponent<UITexture>());
			Set(darken, "m_fade", fade);
			Set(UIManager.Instance, "m_darken", darken);
			Card food = ShopTests.CardPrefab<FortuneCard>("food", 2);

			EncounterEvent encounterEvent = ChooseResult<ShopEventResult>("shop_level", a_result =>
			{
				a_result.Stock = new List<Shop.Stock> { Shop.Stock.BuyFood };
				a_result.BuyFood = new List<Card> { food };
			});
			encounterEvent.ApplyNextResult();
			Assert.IsType<GameState_Level_In>(Game.Instance.ActiveGameState);
			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Level_Play));
			Assert.Same(LevelManager.Instance.CurrentLevel.SpawnSets[0].PlayerSpawn, LevelManager.Instance.CurrentLevel.PlayerSpawn);
			Assert.NotNull(PlayerController.Instance);
			Card buyFood = Shop.Instance.MenuContainer.Cards.Find(c => c.CardData.Id == "shop_buy_food");
			Assert.NotNull(buyFood.Selectable.ClickAction);

			buyFood.Selectable.CancelAction(buyFood.Selectable);
			Host.RunFrames(2);
			PauseMenuTests.Click(PauseMenuTests.Find(MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Dialogue), "OK"));
			Assert.IsType<GameState_Level_Out>(Game.Instance.ActiveGameState);
			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Map));

			Assert.Null(Shop.Instance);
			Assert.Null(PlayerController.Instance);
			Assert.Null(Encounter.Instance.ShopEncounterData);
			Assert.True(encounterEvent.Complete);
			Assert.DoesNotContain("Exception", errors.ToString());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}

	/// <summary>
	/// A monster card whose spawner (found in Resources, as the card's spawner path says) brings
	/// one monster with 100 health.
	/// </summary>
	static Card MonsterCardPrefab()
	{
		GameObject aiPrefab = Prefab("Monster");
		aiPrefab.AddComponent<AI>();
		Set(aiPrefab.AddComponent<Targetable>(), "m_team", TeamType.Enemy);
		Destroyable destroyable = aiPrefab.AddComponent<Destroyable>();
		Set(destroyable, "m_onDestroyActivate", new Transform[0]);
		Set(destroyable, "m_onDestroyDeactivate", new Transform[0]);
		Set(aiPrefab.AddComponent<AIController>(), "m_materialEvents", new Controller.MaterialEvent[0]);
		GameObject spawnerPrefab = Prefab("Spawner");
		AISpawnerSimple spawner = spawnerPrefab.AddComponent<AISpawnerSimple>();
		Set(spawner, "m_templates", new[] { new AISpawner.Template { Prefab = aiPrefab.GetComponent<AI>(), Source = spawnerPrefab.transform } });
		Host.RegisterResource("monster_spawner", spawnerPrefab);
		MonsterCard card = ShopTests.CardPrefab<MonsterCard>("monster", 1);
		Set(card, "m_aiSpawnerPath", "monster_spawner");
		Set(card, "m_icons", new Material[0]);
		return card;
	}

	[Fact]
	public void KillingTheMonsterOfAFightEnteredFromTheMapReturnsToTheMap()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "levelpath_" + Guid.NewGuid().ToString("N"));
		StringWriter errors = new StringWriter();
		try
		{
			BootOnTheMap(dataPath);
			CaptureErrors(errors);
			Host.RegisterLevel("combat_level", () =>
			{
				BuildLevel().gameObject.AddComponent<LevelLighting>();
			});
			LevelManager levelManager = LevelManager.Instance;
			Set(levelManager, "m_encounterCardLightPrefab", Prefab("EncounterLight").AddComponent<Light>());
			Set(levelManager, "m_monsterCardLightPrefab", Prefab("MonsterLight").AddComponent<Light>());
			Set(levelManager, "m_encounterCardEffectsPrefab", Prefab("EncounterEffects").transform);
			Set(levelManager, "m_monsterCardEffectsPrefab", Prefab("MonsterEffects").transform);
			Set(levelManager, "m_encounterCardContainerLayout", ShopTests.Layout<CardContainerLayout>());
			Set(levelManager, "m_monsterCardContainerLayout", ShopTests.Layout<CardContainerLayout>());
			CardContainer encounterContainer = DeckManager.Instance.EncounterContainer;
			CardManager.Instance.BuildCard(CardManager.Instance.GetCardById("encounter_card_1"), encounterContainer);
			Card monsterCard = CardManager.Instance.BuildCard(MonsterCardPrefab(), encounterContainer);
			Card statCard = CardManager.Instance.BuildCard(CardManager.Instance.GetCardById("encounter_card_2"), DeckManager.Instance.PlayerStatHand);
			Host.RunFrames(30);

			EncounterEvent encounterEvent = ChooseResult<CombatEventResult>("combat_level", a_result => { });
			encounterEvent.ApplyNextResult();
			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Level_Play));
			Assert.Same(DeckManager.Instance.PlayerStatHand.CombatContainer, statCard.Container);
			Assert.Same(LevelManager.Instance.CurrentLevel.GetAISpawner(0), monsterCard.transform.parent.parent);
			AI monster = UnityEngine.Object.FindObjectOfType<AI>();
			Assert.NotNull(monster);

			PlayerCombatAttack attack = PlayerController.Instance.Combat.GetNextAttack();
			CombatTarget target = new CombatTarget(monster.GetComponent<Targetable>());
			attack.Use();
			CombatEffect.Apply(attack, target, PlayerController.Instance.transform);
			attack.OnHit();
			CombatEffect.Apply(attack, target, PlayerController.Instance.transform);
			Assert.True(monster.GetComponent<Destroyable>().IsDead);
			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Level_Out));
			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Map));

			Assert.True(encounterEvent.Complete);
			Assert.Null(Encounter.Instance.CombatEncounterData);
			Assert.Null(PlayerController.Instance);
			Assert.Same(DeckManager.Instance.PlayerStatHand, statCard.Container);
			Assert.False(CombatEffect.CanProcess);
			Assert.DoesNotContain("Exception", errors.ToString());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
