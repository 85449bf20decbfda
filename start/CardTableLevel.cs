using System;
using System.Collections.Generic;
using System.Reflection;
using Domain.Model.Data;
using UnityEngine;

/// <summary>
/// The first scene, card_table, built in code: the objects the scene holds and their serialized
/// fields, with blank placeholders where the scene had art.
/// </summary>
public static class CardTableLevel
{
	public const string LevelName = "card_table";

	private const BindingFlags s_fieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	private static readonly List<GameObject> s_roots = new List<GameObject>();
	private static readonly Dictionary<Type, CardContainerLayout> s_layouts = new Dictionary<Type, CardContainerLayout>();

	public static void Build()
	{
		s_roots.Clear();
		s_layouts.Clear();

		CardTemplate template = Prefab<CardTemplate>("CardTemplate");
		template.gameObject.AddComponent<ColliderProxy>();
		Set(template, "m_effectSet", template.gameObject.AddComponent<EffectSet>());
		Card courtCard = CardPrefab<SpecialEncounterCard>("court_card", template);
		Card[] initialCards = { CardPrefab<EncounterCard>("encounter_card_1", template), CardPrefab<EncounterCard>("encounter_card_2", template) };

		Player player = Prefab<Player>("Player");
		CardSet initialCardSet = Child<CardSet>("InitialCardSet", player.transform);
		Set(initialCardSet, "m_cards", new List<Card>(initialCards) { courtCard });
		PlayerLevelSettings levelSettings = player.gameObject.AddComponent<PlayerLevelSettings>();
		Set(levelSettings, "m_levelInfo", new[] { new PlayerLevelSettings.PlayerLevelInfo { EncounterCardCount = 2, MaxMapSize = 9 } });
		Set(player, "m_initialCardSet", initialCardSet);
		Set(player, "m_playerLevelSettings", levelSettings);

		MenuManager menuManager = Root<MenuManager>("MenuManager");
		List<MenuStack> stacks = new List<MenuStack>();
		foreach (MenuManager.StackPriority priority in Enum.GetValues(typeof(MenuManager.StackPriority)))
		{
			MenuStack stack = new MenuStack();
			Set(stack, "m_priority", priority);
			stacks.Add(stack);
		}
		Set(menuManager, "m_menuStacks", stacks);
		Set(menuManager, "m_dialogueRoot", Node("DialogueRoot", menuManager.transform).transform);

		UISelectionManager selectionManager = Root<UISelectionManager>("UISelectionManager");
		foreach (UISelection.Category category in Enum.GetValues(typeof(UISelection.Category)))
		{
			UISelection selection = Child<UISelection>(category.ToString(), selectionManager.transform);
			UISelectableItem blocker = Child<UISelectableItem>("SelectionBlocker", selection.transform);
			blocker.SelectionCategory = category;
			Set(selection, "m_selectionBlockerGroup", Group(blocker.gameObject, blocker));
			Set(selectionManager, "m_" + category.ToString().ToLower(), selection);
		}

		Game game = Root<Game>("Game");
		List<GameState> states = new List<GameState>();
		foreach (Type type in typeof(GameState).Assembly.GetTypes())
		{
			if (type.IsSubclassOf(typeof(GameState)) && !type.IsAbstract)
			{
				GameState state = (GameState)Node(type.Name, game.transform).AddComponent(type);
				Set(state, "m_initialMenu", Menu(type.Name.Replace("GameState_", "") + "Menu", menuManager.transform));
				states.Add(state);
			}
		}
		Set(game, "m_gameStates", states.ToArray());
		Set(game, "m_initialGameState", game.GetComponentInChildren<GameState_Init>());
		Set(game, "m_playerPrefab", player);
		Set(game, "m_globalSingletonPrefabs", new[] { Prefab<ProfileManager>("ProfileManager").gameObject });

		GameState_AlphaSplash alphaSplash = game.GetComponentInChildren<GameState_AlphaSplash>();
		Set(game.GetComponentInChildren<GameState_Init>(), "m_alphaSplashMenu", Get<Menu>(alphaSplash, "m_initialMenu"));
		ClickToContinue(alphaSplash);
		ClickToContinue(game.GetComponentInChildren<GameState_AlphaEnd>());

		GameState_Attract attract = game.GetComponentInChildren<GameState_Attract>();
		AttractScreen attractScreen = Child<AttractScreen>("AttractScreen", Get<Menu>(attract, "m_initialMenu").transform);
		UISelectableItem deal = Child<UISelectableItem>("Deal", attractScreen.transform);
		Group(attractScreen.gameObject, deal);
		Set(attractScreen, "m_selectable", deal);
		Set(attractScreen, "m_topPanelTransition", Child<Transition>("TopPanel", attractScreen.transform));
		Set(attractScreen, "m_bottomPanelTransition", Child<Transition>("BottomPanel", attractScreen.transform));
		Set(attractScreen, "m_buttonLabel", Child<UILabel>("ButtonLabel", attractScreen.transform));
		Set(attractScreen, "m_courtCardIntroduction", Child<UILabel>("CourtCardIntroduction", attractScreen.transform));
		Set(attractScreen, "m_navBar", NavBar("NavBar", attractScreen.transform));

		GameState_Map map = game.GetComponentInChildren<GameState_Map>();
		UISelectableItem skip = Child<UISelectableItem>("Skip", Get<Menu>(map, "m_initialMenu").transform);
		Set(map, "m_skipSelectable", skip);
		Set(map, "m_skipSelectableGroup", Group(skip.gameObject, skip));

		UIManager uiManager = Root<UIManager>("UIManager");
		UIDeckBuilder deckBuilder = Child<UIDeckBuilder>("DeckBuilder", uiManager.transform);
		foreach (Type type in new[] { typeof(DeckBrowser), typeof(CardSetBrowser) })
		{
			CardContainer browser = Container(type, type.Name, deckBuilder.transform);
			Set(browser, "m_selectionSprite", Node("Selection", browser.transform));
			Set(browser, "m_deckBuilder", deckBuilder);
			if (type == typeof(CardSetBrowser))
			{
				Set(browser, "m_markerManager", Child<CategoryMarkerManager>("Markers", browser.transform));
			}
			Set(deckBuilder, type == typeof(DeckBrowser) ? "m_deckBrowser" : "m_cardSetBrowser", browser);
		}
		Set(uiManager, "m_deckBuilder", deckBuilder);
		Set(uiManager, "m_primaryNavBar", NavBar("PrimaryNavBar", uiManager.transform));
		Set(uiManager, "m_handsTween", Child<UITween>("Hands", uiManager.transform));
		InputScreen inputScreen = Child<InputScreen>("InputScreen", uiManager.transform);
		UISelectableItem clickToContinue = Child<UISelectableItem>("ClickToContinue", inputScreen.transform);
		Group(inputScreen.gameObject, clickToContinue);
		Set(inputScreen, "m_selectable", clickToContinue);
		Set(uiManager, "m_inputScreen", inputScreen);
		GameObject encounterEventPanel = Node("EncounterEventPanel", uiManager.transform);
		encounterEventPanel.SetActive(false);
		Set(uiManager, "m_encounterEventPanel", encounterEventPanel.AddComponent<UIEncounterEventPanel>());

		MapLayoutSlot slot = (MapLayoutSlot)Container(typeof(MapLayoutSlot), "MapLayoutSlot", null);
		Host.MarkPrefab(slot.gameObject);
		slot.gameObject.AddComponent<UISelectableItem>();
		Set(slot, "m_simplePathNode", Child<SimplePathNode>("PathNode", slot.transform));
		MapLayout mapLayout = Prefab<MapLayout>("map_layout_1");
		MapLayoutNode node = Child<MapLayoutNode>("MapLayoutNode (0, 0)", mapLayout.transform);
		node.AllowedCategories = MapLayoutSlot.Category.Default;
		Set(mapLayout, "m_slotPrefab", slot);
		Set(mapLayout, "m_nodes", new List<MapLayoutNode> { node });
		Set(mapLayout, "m_entryNode", node);
		Set(mapLayout, "m_playerStartNode", node);
		DungeonManager dungeonManager = Root<DungeonManager>("DungeonManager");
		Set(dungeonManager, "m_mapLayouts", new List<MapLayout> { mapLayout });
		Set(dungeonManager, "m_dungeonPrefab", Prefab<Dungeon>("Dungeon"));

		PlayerCounter playerCounter = Prefab<PlayerCounter>("PlayerCounter");
		Set(playerCounter, "m_model", Child<Model>("Model", playerCounter.transform));
		Set(playerCounter, "m_effectSet", playerCounter.gameObject.AddComponent<EffectSet>());
		Map mapObject = Root<Map>("Map");
		mapObject.gameObject.AddComponent<UISelectableGroup>();
		Set(mapObject, "m_playerCounterPrefab", playerCounter);
		Set(mapObject, "m_pathfinder", mapObject.gameObject.AddComponent<SimplePathFinder>());
		Set(mapObject, "m_layoutLocation", Node("LayoutLocation", mapObject.transform).transform);

		CardManager cardManager = Root<CardManager>("CardManager");
		Set(cardManager, "m_cards", new[] { courtCard, initialCards[0], initialCards[1] });
		Set(cardManager, "m_cardFlightPaths", new[] { new CardManager.CardFlightPath { Name = "move_card_card_container" } });
		Set(cardManager, "m_drawSpeed", AnimationCurve.Linear(0f, 0.1f, 1f, 0.1f));

		DeckManager deckManager = Root<DeckManager>("DeckManager");
		foreach (FieldInfo field in Fields(typeof(DeckManager)))
		{
			if (typeof(CardContainer).IsAssignableFrom(field.FieldType))
			{
				field.SetValue(deckManager, Container(field.FieldType, field.Name.Substring(2), deckManager.transform));
			}
		}
		Set(deckManager, "m_tableCentre", Node("TableCentre", deckManager.transform).transform);

		CourtCardManager courtCardManager = Root<CourtCardManager>("CourtCardManager");
		Set(courtCardManager, "m_courtCardPrefabs", new[] { courtCard });
		CabinetContainer cabinet = (CabinetContainer)Container(typeof(CabinetContainer), "CourtCabinet", courtCardManager.transform);
		Set(courtCardManager, "m_courtCardContainers", new[] { cabinet });
		Set(game.GetComponentInChildren<GameState_Cabinet>(), "m_cabinetSelectableGroup", Group(courtCardManager.gameObject, cabinet.gameObject.AddComponent<UISelectableItem>()));
		Set(courtCardManager, "m_cabinetAnimation", courtCardManager.gameObject.AddComponent<Animation>());
		Set(courtCardManager, "m_cabinetOpenAnimation", "cabinet_open");
		Set(courtCardManager, "m_cabinetCloseAnimation", "cabinet_close");

		CardCamera cardCamera = Root<CardCamera>("CardCamera");
		foreach (string name in new[] { "attract", "court", "deckBuilder", "deckBuilderSecondary" })
		{
			FixedCamera fixedCamera = Child<FixedCamera>(name + "Camera", cardCamera.transform);
			fixedCamera.gameObject.AddComponent<Camera>();
			Set(cardCamera, "m_" + name + "Camera", fixedCamera);
		}

		Model dealerModel = Prefab<Model>("DealerModel");
		Animation dealerAnimation = dealerModel.gameObject.AddComponent<Animation>();
		foreach (string name in Enum.GetNames(typeof(Dealer.Animation)))
		{
			AnimationState clipState = dealerAnimation[name];
		}
		dealerModel.m_animator = dealerModel.gameObject.AddComponent<Dealer_GameController>();
		dealerModel.m_animator.libraryAsset = SageLibraries.Build("DealerAnimStateMachine", Enum.GetNames(typeof(Dealer.Animation)));
		dealerModel.gameObject.AddComponent<AnimatorEvents>();
		Set(Root<Dealer>("Dealer"), "m_modelPrefab", dealerModel);

		foreach (GameObject root in s_roots)
		{
			foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
			{
				Deserialize(behaviour, 0);
			}
		}
	}

	private static GameObject Node(string a_name, Transform a_parent)
	{
		GameObject gameObject = new GameObject(a_name);
		if (a_parent != null)
		{
			gameObject.transform.parent = a_parent;
		}
		else
		{
			s_roots.Add(gameObject);
		}
		return gameObject;
	}

	private static T Root<T>(string a_name) where T : Component
	{
		return Node(a_name, null).AddComponent<T>();
	}

	private static T Child<T>(string a_name, Transform a_parent) where T : Component
	{
		return Node(a_name, a_parent).AddComponent<T>();
	}

	private static T Prefab<T>(string a_name) where T : Component
	{
		GameObject gameObject = Node(a_name, null);
		Host.MarkPrefab(gameObject);
		return gameObject.AddComponent<T>();
	}

	private static Card CardPrefab<T>(string a_id, CardTemplate a_template) where T : Card
	{
		T card = Prefab<T>(a_id);
		card.gameObject.AddComponent<MotionController>();
		Set(card, "m_cardData", new CardData(a_id));
		Set(card, "m_title", a_id);
		Set(card, "m_cardTemplatePrefab", a_template);
		Set(card, "m_cardTemplate2DPrefab", a_template);
		return card;
	}

	private static Menu Menu(string a_name, Transform a_parent)
	{
		Menu menu = Child<Menu>(a_name, a_parent);
		Child<Transition>("Panel", menu.transform);
		return menu;
	}

	private static void ClickToContinue(GameState a_state)
	{
		UISelectableItem item = Child<UISelectableItem>("ClickToContinue", Get<Menu>(a_state, "m_initialMenu").transform);
		Group(a_state.gameObject, item);
		Set(a_state, "m_selectableItem", item);
	}

	private static UISelectableGroup Group(GameObject a_gameObject, UISelectable a_item)
	{
		UISelectableGroup group = a_gameObject.AddComponent<UISelectableGroup>();
		group.SelectionCategory = a_item.SelectionCategory;
		group.InitialSelection = a_item;
		group.Selectables.Add(a_item);
		return group;
	}

	private static MainNavBar NavBar(string a_name, Transform a_parent)
	{
		GameObject gameObject = Node(a_name, a_parent);
		gameObject.AddComponent<Transition>();
		MainNavBar navBar = gameObject.AddComponent<MainNavBar>();
		foreach (FieldInfo field in Fields(typeof(MainNavBar)))
		{
			if (field.FieldType == typeof(NavBar.NavBarButton))
			{
				GameObject button = Node(field.Name.Substring(2), gameObject.transform);
				field.SetValue(navBar, new NavBar.NavBarButton { Group = button.transform, Label = Child<UILabel>("Label", button.transform) });
			}
		}
		return navBar;
	}

	private static CardContainer Container(Type a_type, string a_name, Transform a_parent)
	{
		CardContainer container = (CardContainer)Node(a_name, a_parent).AddComponent(a_type);
		Type layoutType = typeof(CardContainerLayout);
		if (typeof(AttractContainer).IsAssignableFrom(a_type))
		{
			layoutType = typeof(AttractContainerLayout);
		}
		else if (typeof(CardBrowser).IsAssignableFrom(a_type))
		{
			layoutType = typeof(CardBrowserLayout);
		}
		else if (typeof(Hand).IsAssignableFrom(a_type) || a_name == "deckChangesContainer")
		{
			layoutType = typeof(HandLayout);
		}
		else if (a_name.EndsWith("Spread"))
		{
			layoutType = typeof(SpreadLayout);
		}
		CardContainerLayout layout;
		if (!s_layouts.TryGetValue(layoutType, out layout))
		{
			GameObject gameObject = Node(layoutType.Name, null);
			Host.MarkPrefab(gameObject);
			layout = (CardContainerLayout)gameObject.AddComponent(layoutType);
			if (layout is AttractContainerLayout)
			{
				Set(layout, "m_torus", gameObject.AddComponent<Torus>());
			}
			s_layouts[layoutType] = layout;
		}
		Set(container, "m_layoutPrefab", layout);
		if (Field(a_type, "m_selectableItem") != null)
		{
			Set(container, "m_selectableItem", Child<UISelectableItem>("Selectable", container.transform));
		}
		return container;
	}

	private static IEnumerable<FieldInfo> Fields(Type a_type)
	{
		for (Type type = a_type; type != null && type.Assembly != typeof(MonoBehaviour).Assembly; type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(s_fieldFlags))
			{
				yield return field;
			}
		}
	}

	private static FieldInfo Field(Type a_type, string a_name)
	{
		foreach (FieldInfo field in Fields(a_type))
		{
			if (field.Name == a_name)
			{
				return field;
			}
		}
		return null;
	}

	private static void Set(object a_target, string a_name, object a_value)
	{
		FieldInfo field = Field(a_target.GetType(), a_name);
		if (field == null)
		{
			throw new MissingFieldException(a_target.GetType().Name, a_name);
		}
		field.SetValue(a_target, a_value);
	}

	private static T Get<T>(object a_target, string a_name)
	{
		return (T)Field(a_target.GetType(), a_name).GetValue(a_target);
	}

	/// <summary>
	/// What loading a scene gives a serialized field left empty: "" for a string, an empty array or
	/// list, and a new instance of a serializable class, down to Unity's depth of 7.
	/// </summary>
	private static void Deserialize(object a_target, int a_depth)
	{
		foreach (FieldInfo field in Fields(a_target.GetType()))
		{
			if (field.IsInitOnly || field.IsNotSerialized || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)) || field.GetValue(a_target) != null)
			{
				continue;
			}
			Type type = field.FieldType;
			object value = null;
			if (type == typeof(string))
			{
				value = "";
			}
			else if (type.IsArray)
			{
				value = Array.CreateInstance(type.GetElementType(), 0);
			}
			else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				value = Activator.CreateInstance(type);
			}
			else if (a_depth < 7 && type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(UnityEngine.Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
			{
				value = Activator.CreateInstance(type);
				Deserialize(value, a_depth + 1);
			}
			if (value != null)
			{
				field.SetValue(a_target, value);
			}
		}
	}
}
