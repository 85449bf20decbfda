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

	private const float s_playerClipLength = 0.5f;
	private const float s_monsterClipLength = 1.5f;
	private const float s_monsterReach = 2.5f;

	private static readonly string[] s_strikes = { "Attack1", "Attack2", "Attack3", "Stun", "Melee" };
	private static readonly string[] s_playerAnimations = { "Move", "Attack1", "Attack2", "Attack3", "Stun", "Dodge", "CounterFail" };
	private static readonly string[] s_turns = { "Run", "IdleTurnLeft90", "IdleTurnRight90", "IdleTurnLeft180", "IdleTurnRight180", "RunTurnLeft", "RunTurnRight" };
	private static readonly string[] s_monsterAnimations = { "Melee" };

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
		Set(Get<Menu>(a_game.GetComponentInChildren<GameState_Level_Pause>(), "m_initialMenu"), "m_pauseOnOpen", true);
		Set(levelOut, "m_gloryCameraPrefab", Prefab<GloryCamera>("GloryCamera"));
		Set(levelOut, "m_deathCameraPrefab", Prefab<GloryCamera>("DeathCamera"));

		Root<InputManager>("InputManager");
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

		s_monsterSpawner = Spawner<AISpawnerSimple>("MonsterSpawner", Monster("Monster"));
		Host.RegisterResource(MonsterSpawnerPath, s_monsterSpawner);
		Host.RegisterResource(CourtSpawnerPath, Spawner<AISpawnerSimple>("CourtSpawner", Monster("Boss")));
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
	/// The player in a level: targetable, destroyable, with an inventory and three combo tiers of
	/// one attack each and a stun attack, an actor whose actions the keys of GameState_Init's key
	/// map start (dodge, counter, stun, attack, move, then idle) and a model that plays them.
	/// </summary>
	private static PlayerController PlayerControllerPrefab()
	{
		PlayerController controller = Fighter<PlayerController>("PlayerController", TeamType.Player, "PlayerAnimStateMachine", s_playerAnimations, new[] { "AttackSpeed", "MoveSpeed" }, s_turns, s_playerClipLength);
		Set(controller, "m_inventory", Child<Inventory>("Inventory", controller.transform));
		PlayerCombat combat = Child<PlayerCombat>("Combat", controller.transform);
		List<PlayerCombat.Tier> tiers = new List<PlayerCombat.Tier>();
		for (int i = 1; i <= 3; ++i)
		{
			tiers.Add(new PlayerCombat.Tier { HitCount = 1, Attacks = new[] { Attack("Attack" + i, combat, 30f) } });
		}
		Set(combat, "m_tiers", tiers.ToArray());
		Set(combat, "m_stunAttack", Attack("Stun", combat, 10f));
		Set(controller, "m_combat", combat);

		BehaviourTree tree = BehaviourTree("PlayerBehaviourTree", controller);
		Transform actions = Get<ActionTree>(tree, "m_defaultActionTree").transform;
		Entry<ConditionInputButton>(Action<ActionDodge>("Dodge", actions), "m_button", InputButton.Dodge, "m_state", ConditionInputButton.ButtonState.Pressed);
		Entry<ConditionInputButton>(Action<ActionCounter>("Counter", actions), "m_button", InputButton.Counter, "m_state", ConditionInputButton.ButtonState.Pressed);
		ActionMelee stun = Action<ActionMelee>("Stun", actions);
		Set(stun, "m_mode", ActionMelee.Mode.Stun);
		Entry<ConditionInputButton>(stun, "m_button", InputButton.Stun, "m_state", ConditionInputButton.ButtonState.Pressed);
		Entry<ConditionInputButton>(Action<ActionMelee>("Attack", actions), "m_button", InputButton.Attack, "m_state", ConditionInputButton.ButtonState.Pressed);
		Entry<ConditionInputAxis>(Action<ActionMove>("Move", actions), "m_axisType", ConditionInputAxis.AxisType.Length, "m_axisCheckType", ConditionInputAxis.AxisCheckType.GreaterThan);
		Action<ActionIdle>("Idle", actions);
		Set(controller.GetComponent<Actor>(), "m_canConsumeInput", true);
		return controller;
	}

	/// <summary>
	/// An attack of the player's combat: its clip, in which it lands, and the damage it does.
	/// </summary>
	private static PlayerCombatAttack Attack(string a_animation, PlayerCombat a_combat, float a_damage)
	{
		PlayerCombatAttack attack = Child<PlayerCombatAttack>(a_animation, a_combat.transform);
		Set(attack, "m_animation", a_animation);
		Set(attack, "m_outAnimation", a_animation);
		Set(Child<CombatEffectDamage>("Damage", attack.transform), "m_amount", a_damage);
		return attack;
	}

	/// <summary>
	/// A monster: an AI that faces the player and strikes it while it is within reach.
	/// </summary>
	private static AI Monster(string a_name)
	{
		AIController controller = Fighter<AIController>(a_name, TeamType.Enemy, a_name + "AnimStateMachine", s_monsterAnimations, new[] { "AttackSpeed" }, null, s_monsterClipLength);
		Transform actions = Get<ActionTree>(BehaviourTree(a_name + "BehaviourTree", controller), "m_defaultActionTree").transform;
		Action<ActionTargetAI>("Target", actions).Categories = 0;
		ActionMeleeAI melee = Action<ActionMeleeAI>("Melee", actions);
		Set(Child<CombatEffectDamage>("Damage", melee.transform), "m_amount", 1f);
		Entry<ConditionDistanceAngle>(melee, "m_distance", new ConditionDistanceAngle.Distance { Check = true, Maximum = s_monsterReach }, "m_angle", new ConditionDistanceAngle.Angle());
		Action<ActionIdle>("Idle", actions);
		return controller.gameObject.AddComponent<AI>();
	}

	/// <summary>
	/// A fighter of a_team: targetable and destroyable, with a navmesh agent, effects and a model
	/// whose Sage controller plays a clip of a_clipLength for each of its states (a strike passes
	/// its point of no return a quarter in and lands halfway).
	/// </summary>
	private static T Fighter<T>(string a_name, TeamType a_team, string a_library, string[] a_animations, string[] a_variables, string[] a_moves, float a_clipLength) where T : Controller
	{
		T controller = Prefab<Targetable>(a_name).gameObject.AddComponent<T>();
		Set(controller.GetComponent<Targetable>(), "m_team", a_team);
		controller.gameObject.AddComponent<Destroyable>();
		controller.gameObject.AddComponent<NavMeshAgent>();
		Set(controller, "m_effectSet", controller.gameObject.AddComponent<EffectSet>());
		Model model = Prefab<Model>(a_name + "Model");
		foreach (AnimationState state in Animated<SageController>(model, a_library, a_animations, a_variables, a_moves))
		{
			Host.SetClipLength(state.clip, a_clipLength);
			if (Array.IndexOf(s_strikes, state.name) >= 0)
			{
				Host.AddClipEvent(state.clip, a_clipLength / 4f, "TriggerAnimationEvent", "ponr");
				Host.AddClipEvent(state.clip, a_clipLength / 2f, "TriggerAnimationEvent", "hit");
			}
		}
		Set(controller, "m_modelPrefab", model);
		return controller;
	}

	/// <summary>
	/// A behaviour tree prefab for a_controller's actor, whose default action tree holds the
	/// actions in priority order.
	/// </summary>
	private static BehaviourTree BehaviourTree(string a_name, Controller a_controller)
	{
		BehaviourTree tree = Prefab<BehaviourTree>(a_name);
		Set(tree, "m_defaultActionTree", Child<ActionTree>("Actions", tree.transform));
		Set(a_controller.gameObject.AddComponent<Actor>(), "m_behaviourTreePrefab", tree);
		return tree;
	}

	private static T Action<T>(string a_name, Transform a_actionTree) where T : Action
	{
		T action = Child<T>(a_name, a_actionTree);
		action.gameObject.AddComponent<ActionRef>();
		action.Categories = global::Action.Category.UpperBody | global::Action.Category.LowerBody;
		return action;
	}

	/// <summary>
	/// The action's entry condition: a condition T with two of its fields set.
	/// </summary>
	private static T Entry<T>(Action a_action, string a_field, object a_value, string a_field2, object a_value2) where T : Condition
	{
		ConditionAND entry = Child<ConditionAND>("Entry", a_action.transform);
		entry.gameObject.AddComponent<ConditionRef>();
		a_action.EntryCondition = entry;
		T condition = Child<T>(typeof(T).Name, entry.transform);
		condition.gameObject.AddComponent<ConditionRef>();
		Set(condition, a_field, a_value);
		Set(condition, a_field2, a_value2);
		return condition;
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
	/// A level with its lighting, one spawn set (the player's spawn and an AI spawn within a
	/// monster's reach of it) and the player camera looking down on it.
	/// </summary>
	private static Level BuildLevel()
	{
		s_roots.Clear();
		Level level = Node("Level", null).AddComponent<Level>();
		level.gameObject.AddComponent<LevelLighting>();
		Transform playerSpawn = Node("PlayerSpawn", level.transform).transform;
		Transform aiSpawn = Node("AISpawn", level.transform).transform;
		aiSpawn.position = new Vector3(0f, 0f, s_monsterReach - 0.5f);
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
	/// The arena: the managers of its actors, combat, AI and line of sight, and the encounter a dev
	/// run opening it fights (the monster card's spawner).
	/// </summary>
	private static void BuildCombatLevel()
	{
		Level level = BuildLevel();
		Child<ActorManager>("ActorManager", level.transform);
		Child<CombatManager>("CombatManager", level.transform);
		Child<AIManager>("AIManager", level.transform);
		Child<LOSManager>("LOSManager", level.transform);
		DevLevelSettings devSettings = level.gameObject.AddComponent<DevLevelSettings>();
		Set(devSettings, "m_combatEncounterData", new CombatEncounter.Data { Spawners = new List<AISpawner> { s_monsterSpawner } });
		DeserializeRoots();
	}
}
