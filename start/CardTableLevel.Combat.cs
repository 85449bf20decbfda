using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class CardTableLevel
{
	public const string EmptyLevelName = "empty";

	private static Card s_buyFoodCard;
	private static Card s_sellItemsCard;
	private static ShopMenuLayout s_shopMenuLayout;
	private static ShopStockLayout s_shopStockLayout;
	private static AISpawner s_monsterSpawner;

	/// <summary>
	/// What the card table holds for the levels: the player controller prefab, the combat HUD and
	/// fades, the sky and the hands' combat containers, the level manager's card lights and
	/// layouts, the shop menu, the spawners the monster and court cards name, and the upgrade
	/// a won court unlocks.
	/// </summary>
	private static void BuildCombat(Game a_game, UIManager a_uiManager)
	{
		mset.Sky sky = Root<mset.Sky>("CardTableSky");
		GameState_Level_In levelIn = a_game.GetComponentInChildren<GameState_Level_In>();
		GameState_Level_Out levelOut = a_game.GetComponentInChildren<GameState_Level_Out>();
		Set(levelIn, "m_cardTableSky", sky);
		Set(levelOut, "m_cardTableSky", sky);
		Set(levelIn, "m_playerControllerPrefab", PlayerControllerPrefab());
		Set(levelOut, "m_gloryCameraPrefab", Prefab<GloryCamera>("GloryCamera"));
		Set(levelOut, "m_deathCameraPrefab", Prefab<GloryCamera>("DeathCamera"));

		Set(a_uiManager, "m_combatHUD", Child<UITween>("CombatHUD", a_uiManager.transform));
		FadeUITexture blackFade = Child<FadeUITexture>("BlackFade", a_uiManager.transform);
		Set(blackFade, "m_texture", blackFade.gameObject.AddComponent<UITexture>());
		Set(a_uiManager, "m_blackFade", blackFade);

		LevelManager levelManager = RootOf<LevelManager>();
		Set(levelManager, "m_encounterCardLightPrefab", Prefab<Light>("EncounterCardLight"));
		Set(levelManager, "m_monsterCardLightPrefab", Prefab<Light>("MonsterCardLight"));
		Set(levelManager, "m_encounterCardEffectsPrefab", PrefabNode("EncounterCardEffects"));
		Set(levelManager, "m_monsterCardEffectsPrefab", PrefabNode("MonsterCardEffects"));
		CardContainerLayout worldLayout = Prefab<CardContainerLayout>("WorldCardLayout");
		Set(levelManager, "m_encounterCardContainerLayout", worldLayout);
		Set(levelManager, "m_monsterCardContainerLayout", worldLayout);
		Transform title = Prefab<MotionController>("SpecialEncounterCardTitle").transform;
		Child<UILabel>("Title", title);
		Set(levelManager, "m_specialEncounterCardTitlePrefab", title);

		DeckManager deckManager = RootOf<DeckManager>();
		foreach (Hand hand in new Hand[] { deckManager.PlayerStatHand, deckManager.PlayerEquipmentHand, deckManager.PlayerModifierHand })
		{
			Set(hand, "m_combatContainer", Container(typeof(CardContainer), "CombatContainer", hand.transform));
		}
		foreach (string name in new[] { "Weapon", "Artifact", "Ring" })
		{
			Set(deckManager.PlayerEquipmentHand, "m_combat" + name + "Container", Container(typeof(CardContainer), "Combat" + name + "Container", deckManager.PlayerEquipmentHand.transform));
		}

		MenuManager menuManager = RootOf<MenuManager>();
		Menu shopMenu = Menu("ShopMenu", menuManager.transform);
		Set(shopMenu, "m_priority", MenuManager.StackPriority.Secondary);
		Set(menuManager, "m_shopMenu", shopMenu);
		CardTemplate template = RootOf<CardTemplate>();
		s_buyFoodCard = CardPrefab<FortuneCard>("shop_buy_food", template);
		s_sellItemsCard = CardPrefab<FortuneCard>("shop_sell_items", template);
		s_shopMenuLayout = Prefab<ShopMenuLayout>("ShopMenuLayout");
		s_shopStockLayout = Prefab<ShopStockLayout>("ShopStockLayout");

		s_monsterSpawner = Spawner<AISpawnerSimple>("MonsterSpawner", Fighter<AIController>("Monster", TeamType.Enemy).gameObject.AddComponent<AI>());
		Host.RegisterResource(MonsterSpawnerPath, s_monsterSpawner);
		AI boss = Fighter<AIController>("Boss", TeamType.Enemy).gameObject.AddComponent<AI>();
		boss.gameObject.AddComponent<NavMeshAgent>();
		Host.RegisterResource(CourtSpawnerPath, Spawner<AISpawnerSimple>("CourtSpawner", boss));
		AnimatedCamera courtReveal = Prefab<AnimatedCamera>("CourtRevealCamera");
		courtReveal.gameObject.AddComponent<Camera>();
		Animation revealAnimation = courtReveal.gameObject.AddComponent<Animation>();
		revealAnimation.clip = revealAnimation["court_reveal"].clip;
		foreach (SpecialEncounterCard courtCard in s_courtCards)
		{
			Set(courtCard, "m_camera", courtReveal);
		}

		CourtCardManager courtCardManager = RootOf<CourtCardManager>();
		Animation upgradeObject = Child<Animation>("UpgradeObject", courtCardManager.transform);
		AnimationState move = upgradeObject["move"];
		CabinetContainer upgradeCabinet = (CabinetContainer)Container(typeof(CabinetContainer), "UpgradeCabinet", courtCardManager.transform);
		courtCardManager.GetComponent<UISelectableGroup>().Selectables.Add(upgradeCabinet.gameObject.AddComponent<UISelectableItem>());
		Set(courtCardManager, "m_upgradeDescriptors", new[]
		{
			new CourtCardManager.UpgradeDescriptor
			{
				Container = upgradeCabinet,
				CardPrefab = s_upgradeCard,
				CourtCardsRequired = 1,
				Object = upgradeObject,
			},
		});
	}

	/// <summary>
	/// The player in a level: targetable, destroyable, an actor, with an inventory and three
	/// combo tiers of one attack each.
	/// </summary>
	private static PlayerController PlayerControllerPrefab()
	{
		PlayerController controller = Fighter<PlayerController>("PlayerController", TeamType.Player);
		Set(controller.gameObject.AddComponent<Actor>(), "m_behaviourTreePrefab", Prefab<BehaviourTree>("PlayerBehaviourTree"));
		Set(controller, "m_inventory", Child<Inventory>("Inventory", controller.transform));
		PlayerCombat combat = Child<PlayerCombat>("Combat", controller.transform);
		List<PlayerCombat.Tier> tiers = new List<PlayerCombat.Tier>();
		for (int i = 1; i <= 3; ++i)
		{
			PlayerCombatAttack attack = Child<PlayerCombatAttack>("Attack" + i, combat.transform);
			Set(Child<CombatEffectDamage>("Damage", attack.transform), "m_amount", 30f);
			tiers.Add(new PlayerCombat.Tier { HitCount = 1, Attacks = new[] { attack } });
		}
		Set(combat, "m_tiers", tiers.ToArray());
		Set(controller, "m_combat", combat);
		return controller;
	}

	private static T Fighter<T>(string a_name, TeamType a_team) where T : Controller
	{
		T controller = Prefab<Targetable>(a_name).gameObject.AddComponent<T>();
		Set(controller.GetComponent<Targetable>(), "m_team", a_team);
		controller.gameObject.AddComponent<Destroyable>();
		return controller;
	}

	private static T Spawner<T>(string a_name, AI a_ai) where T : AISpawner
	{
		T spawner = Prefab<T>(a_name);
		Set(spawner, "m_templates", new[] { new AISpawner.Template { Prefab = a_ai, Source = spawner.transform } });
		return spawner;
	}

	private static Transform PrefabNode(string a_name)
	{
		GameObject gameObject = Node(a_name, null);
		Host.MarkPrefab(gameObject);
		return gameObject.transform;
	}

	private static T RootOf<T>() where T : Component
	{
		foreach (GameObject root in s_roots)
		{
			T component = root.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}

	/// <summary>
	/// The levels the game loads by name besides card_table.
	/// </summary>
	public static void RegisterLevels()
	{
		Host.RegisterLevel(EmptyLevelName, () => { });
		Host.RegisterLevel(ShopLevelName, BuildShopLevel);
		Host.RegisterLevel(CombatLevelName, BuildCombatLevel);
	}

	/// <summary>
	/// A level with one spawn set (the player's spawn and an AI spawn a few steps ahead) and the
	/// player camera looking down on it.
	/// </summary>
	private static Level BuildLevel()
	{
		s_roots.Clear();
		Level level = Node("Level", null).AddComponent<Level>();
		Transform playerSpawn = Node("PlayerSpawn", level.transform).transform;
		Transform aiSpawn = Node("AISpawn", level.transform).transform;
		aiSpawn.position = new Vector3(0f, 0f, 4f);
		Set(level, "m_spawnSets", new[] { new SpawnSet { PlayerSpawn = playerSpawn, AISpawns = new[] { aiSpawn } } });
		PlayerCamera playerCamera = Child<PlayerCamera>("PlayerCamera", level.transform);
		playerCamera.gameObject.AddComponent<Camera>();
		playerCamera.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
		return level;
	}

	/// <summary>
	/// The shop: its menu of stock cards and the containers its cards move through.
	/// </summary>
	private static void BuildShopLevel()
	{
		Level level = BuildLevel();
		Shop shop = Child<Shop>("Shop", level.transform);
		shop.gameObject.AddComponent<Animation>();
		ShopSettings settings = shop.gameObject.AddComponent<ShopSettings>();
		Set(settings, "m_buyFoodCardPrefab", s_buyFoodCard);
		Set(settings, "m_sellItemsCardPrefab", s_sellItemsCard);
		Set(shop, "m_shopSettings", settings);
		Set(shop, "m_menuContainer", ShopContainer(typeof(CardContainer), "Menu", shop.transform, s_shopMenuLayout));
		Set(shop, "m_stockContainer", ShopContainer(typeof(ShopStockContainer), "Stock", shop.transform, s_shopStockLayout));
		foreach (string name in new[] { "Select", "Hidden", "MenuPile" })
		{
			Set(shop, "m_" + char.ToLower(name[0]) + name.Substring(1) + "Container", Container(typeof(CardContainer), name, shop.transform));
		}
		DeserializeRoots();
	}

	private static CardContainer ShopContainer(Type a_type, string a_name, Transform a_parent, CardContainerLayout a_layout)
	{
		CardContainer container = SelectableCards(Container(a_type, a_name, a_parent), null);
		Set(container, "m_layoutPrefab", a_layout);
		return container;
	}

	/// <summary>
	/// The arena: its lighting, and the encounter a dev run opening it fights (the monster card's
	/// spawner).
	/// </summary>
	private static void BuildCombatLevel()
	{
		Level level = BuildLevel();
		level.gameObject.AddComponent<LevelLighting>();
		DevLevelSettings devSettings = level.gameObject.AddComponent<DevLevelSettings>();
		Set(devSettings, "m_combatEncounterData", new CombatEncounter.Data { Spawners = new List<AISpawner> { s_monsterSpawner } });
		DeserializeRoots();
	}
}
