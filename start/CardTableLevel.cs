/*
 * Builds the card_table scene in code. Build creates each root object and prefab, fills their
 * serialized fields by name through reflection, calls the builders in the other parts of this
 * class, and as its last step fills empty serialized fields the way loading a scene would. Node,
 * Root, Child and Prefab create the GameObjects: parentless ones are recorded in s_roots, Root
 * objects also get DontDestroyOnLoad, and Prefab objects are marked through Host.MarkPrefab. Set,
 * Get, Field and Fields reach private and inherited fields by name. Container shares one layout
 * prefab per layout type through s_layouts, and both static collections hold state for a single
 * Build call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Domain.Model.Data;
using UnityEngine;

/// <summary>
/// The first scene, card_table, built in code: the objects the scene holds and their serialized
/// fields, with blank placeholders where the scene had art. The cards and encounters a run deals,
/// the menus, the inventory and the levels loaded by name are built in the other parts of this class.
/// </summary>
public static partial class CardTableLevel
{
	/// <summary>
	/// Public name of the scene this class builds.
	/// </summary>
	public const string LevelName = "card_table";

	/// <summary>
	/// DeclaredOnly makes each GetFields call return only the fields one class declares itself, so
	/// when Fields walks up the base types no inherited field is listed twice.
	/// </summary>
	private const BindingFlags s_fieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	/// <summary>
	/// Number of token attach bones on the card table; Build adds four numbered token animations
	/// for each bone.
	/// </summary>
	private const int s_tokenBones = 3;
	/// <summary>
	/// Clip length in seconds given to every dealer animation state whose name does not start with
	/// "Reaction".
	/// </summary>
	private const float s_dealerClipLength = 0.5f;
	/// <summary>
	/// Clip length in seconds for dealer states whose names start with "Reaction".
	/// </summary>
	private const float s_dealerReactionLength = 4f;

	/// <summary>
	/// Maps a nav bar's NavBarButton field name to the message its button sends when pressed.
	/// NavBar adds a UIButtonMessage only for fields listed here; other NavBarButton fields get a
	/// button object without one.
	/// </summary>
	private static readonly Dictionary<string, string> s_navBarPresses = new Dictionary<string, string>
	{
		{ "m_aButton", "AButtonPress" }, { "m_bButton", "BButtonPress" }, { "m_xButton", "XButtonPress" }, { "m_yButton", "YButtonPress" },
		{ "m_startButton", "StartButtonPress" }, { "m_selectButton", "SelectButtonPress" }, { "m_lButton", "LeftBumperPress" }, { "m_rButton", "RightBumperPress" },
	};

	/// <summary>
	/// Every GameObject created without a parent since the last Build started. That includes Root
	/// objects, prefabs and cached layouts, and DeserializeRoots visits all of them.
	/// </summary>
	private static readonly List<GameObject> s_roots = new List<GameObject>();
	/// <summary>
	/// One shared layout prefab per layout type. Container fills it lazily, so every container that
	/// needs the same layout type points at the same prefab.
	/// </summary>
	private static readonly Dictionary<Type, CardContainerLayout> s_layouts = new Dictionary<Type, CardContainerLayout>();

	/// <summary>
	/// Builds the whole scene. The order matters because later steps read objects and fields that
	/// earlier steps created.
	/// </summary>
	public static void Build()
	{
		// Both caches are cleared first. Without this, a second Build would deserialize the
		// previous build's roots again and hand out layout prefabs that were left over from it.
		s_roots.Clear();
		s_layouts.Clear();

		// The card template is built and BuildCards runs before any code below reads s_collection,
		// s_cards, s_stairCard, s_shopCard or s_courtCards.
		CardTemplate template = Template<CardTemplate>("CardTemplate");
		template.gameObject.AddComponent<UIPanel>();
		BuildCards(template);

		Player player = Prefab<Player>("Player");
		player.gameObject.AddComponent<DontDestroyOnLoad>();
		CardSet initialCardSet = Child<CardSet>("InitialCardSet", player.transform);
		Set(initialCardSet, "m_cards", s_collection);
		PlayerLevelSettings levelSettings = player.gameObject.AddComponent<PlayerLevelSettings>();
		// A single player level entry, so the settings describe exactly one level.
		Set(levelSettings, "m_levelInfo", new[] { new PlayerLevelSettings.PlayerLevelInfo { EncounterCardCount = 4, EquipmentCardCount = 3, MaxMapSize = 9 } });
		Set(player, "m_initialCardSet", initialCardSet);
		Set(player, "m_playerLevelSettings", levelSettings);
		Set(player, "m_startingEquipment", new[] { Child<CardSet>("StartingEquipment", player.transform) });
		Set(player, "m_startingFood", 3);
		// The container's m_cardType field holds a type name string rather than a Type.
		Set(Container(typeof(CardContainer), "EncounterCards", player.transform), "m_cardType", typeof(EncounterCard).Name);

		MenuManager menuManager = Root<MenuManager>("MenuManager");
		List<MenuStack> stacks = new List<MenuStack>();
		// One MenuStack for each StackPriority value, in the enum's declared order.
		foreach (MenuManager.StackPriority priority in Enum.GetValues(typeof(MenuManager.StackPriority)))
		{
			MenuStack stack = new MenuStack();
			Set(stack, "m_priority", priority);
			stacks.Add(stack);
		}
		Set(menuManager, "m_menuStacks", stacks);
		Set(menuManager, "m_dialogueRoot", Node("DialogueRoot", menuManager.transform).transform);

		UISelectionManager selectionManager = Root<UISelectionManager>("UISelectionManager");
		// Each selection category gets its own UISelection, holding a blocker item of the same
		// category and a group that starts on it. The UISelection is stored in the field named
		// after the lowercased category; for example, Secondary goes into m_secondary. A category
		// without a matching field makes Set throw.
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
		// Every concrete GameState subclass in the assembly gets its own node and an initial menu.
		// The menu is named after the class with "GameState_" removed, so GameState_Map gets
		// "MapMenu".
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
		// The deck builder state's initial menu also serves as the deck builder's select mode
		// menu. Its Transition is the "Panel" child that Menu created, and it is given a
		// TranslateTweenLocal.
		Menu selectModeMenu = Get<Menu>(game.GetComponentInChildren<GameState_DeckBuilder>(), "m_initialMenu");
		selectModeMenu.GetComponentInChildren<Transition>().gameObject.AddComponent<TranslateTweenLocal>();
		Set(menuManager, "m_deckBuilderSelectModeMenu", selectModeMenu);
		foreach (string name in new[] { "Default", "Evaluate", "Inspect" })
		{
			Set(menuManager, "m_deckBuilder" + name + "Menu", Menu("DeckBuilder" + name + "Menu", menuManager.transform));
		}
		Set(game, "m_initialGameState", game.GetComponentInChildren<GameState_Init>());
		Set(game, "m_playerPrefab", player);
		SoundManager soundManager = Prefab<SoundManager>("SoundManager");
		List<SoundChannel> channels = new List<SoundChannel>();
		foreach (SoundChannel.Type type in Enum.GetValues(typeof(SoundChannel.Type)))
		{
			SoundChannel channel = new SoundChannel();
			Set(channel, "m_type", type);
			channels.Add(channel);
		}
		Set(soundManager, "m_channels", channels.ToArray());
		Set(game, "m_globalSingletonPrefabs", new[] { Prefab<ProfileManager>("ProfileManager").gameObject, Prefab<LevelManager>("LevelManager").gameObject, soundManager.gameObject });

		GameState_AlphaSplash alphaSplash = game.GetComponentInChildren<GameState_AlphaSplash>();
		// GameState_Init receives the alpha splash state's own initial menu object, not a copy.
		Set(game.GetComponentInChildren<GameState_Init>(), "m_alphaSplashMenu", Get<Menu>(alphaSplash, "m_initialMenu"));
		// Both alpha states continue through a single item under their initial menu. A group built
		// on the state starts on that item.
		ClickToContinue(alphaSplash);
		ClickToContinue(game.GetComponentInChildren<GameState_AlphaEnd>());

		GameState_Attract attract = game.GetComponentInChildren<GameState_Attract>();
		AttractScreen attractScreen = Child<AttractScreen>("AttractScreen", Get<Menu>(attract, "m_initialMenu").transform);
		Selectable(attractScreen, "m_selectable", "Deal", attractScreen.transform);
		Set(attractScreen, "m_topPanelTransition", Child<Transition>("TopPanel", attractScreen.transform));
		Set(attractScreen, "m_bottomPanelTransition", Child<Transition>("BottomPanel", attractScreen.transform));
		Set(attractScreen, "m_courtCardIntroduction", Child<UILabel>("CourtCardIntroduction", attractScreen.transform));
		Set(attractScreen, "m_navBar", NavBar<MainNavBar>("NavBar", attractScreen.transform));

		GameState_Map map = game.GetComponentInChildren<GameState_Map>();
		Set(map, "m_skipSelectable", Child<UISelectableItem>("Skip", Get<Menu>(map, "m_initialMenu").transform));

		UIManager uiManager = Root<UIManager>("UIManager");
		Camera camera2D = Child<Camera>("Camera2D", uiManager.transform);
		camera2D.gameObject.AddComponent<UICamera>();
		Set(uiManager, "m_camera2D", camera2D);
		Set(uiManager, "m_camera3D", Child<Camera>("Camera3D", uiManager.transform));
		UIDeckBuilder deckBuilder = Child<UIDeckBuilder>("DeckBuilder", uiManager.transform);
		// Both browsers are built the same way. Only the card set browser gets a category marker
		// manager, and each browser is stored in the deck builder field that matches its type.
		foreach (Type type in new[] { typeof(DeckBrowser), typeof(CardSetBrowser) })
		{
			CardContainer browser = Container(type, type.Name, deckBuilder.transform);
			Set(browser, "m_selectionSprite", Node("Selection", browser.transform));
			Set(browser, "m_deckBuilder", deckBuilder);
			Set(browser, "m_selectableGroup", browser.gameObject.AddComponent<UISelectableGroup>());
			Set(browser, "m_cardsSelectable", true);
			// CardBrowser.GoTo selects the bookmark's card while the layout moves it.
			Set(browser, "m_cardsSelectableInMotion", true);
			if (type == typeof(CardSetBrowser))
			{
				Set(browser, "m_markerManager", Child<CategoryMarkerManager>("Markers", browser.transform));
			}
			Set(deckBuilder, type == typeof(DeckBrowser) ? "m_deckBrowser" : "m_cardSetBrowser", browser);
		}
		// Moving right from the deck browser's group goes to the card set browser's group, and
		// moving left goes back.
		UISelectableGroup deckGroup = Get<UISelectableGroup>(Get<CardContainer>(deckBuilder, "m_deckBrowser"), "m_selectableGroup");
		UISelectableGroup cardSetGroup = Get<UISelectableGroup>(Get<CardContainer>(deckBuilder, "m_cardSetBrowser"), "m_selectableGroup");
		deckGroup.selectOnRight = cardSetGroup;
		cardSetGroup.selectOnLeft = deckGroup;
		Set(deckBuilder, "m_cardSetLeftContainer", Container(typeof(CardContainer), "CardSetLeft", deckBuilder.transform));
		Set(deckBuilder, "m_cardSetRightContainer", Container(typeof(CardContainer), "CardSetRight", deckBuilder.transform));
		Set(deckBuilder, "m_light", Child<Light>("Light", deckBuilder.transform));
		Set(deckBuilder, "m_navBar", NavBar<DeckBuilderNavBar>("NavBar", deckBuilder.transform));
		CategoryMarker marker = Prefab<CategoryMarker>("CategoryMarker");
		Set(marker, "m_panel", marker.gameObject.AddComponent<UIPanel>());
		Set(marker, "m_title", Child<UILabel>("Title", marker.transform));
		Set(marker, "m_bracket", Child<UISprite>("Bracket", marker.transform));
		Set(marker, "m_sideSprite", Child<UISprite>("Side", marker.transform));
		Set(marker, "m_iconTransform", marker.transform);
		CategoryMarkerIcon markerIcon = Prefab<CategoryMarkerIcon>("CategoryMarkerIcon");
		Set(markerIcon, "m_sprite", markerIcon.gameObject.AddComponent<UISprite>());
		Set(marker, "m_iconPrefab", markerIcon);
		DeckBuilderDeckLayout deckLayout = Prefab<DeckBuilderDeckLayout>("DeckBuilderDeckLayout");
		Transform decks = Node("Decks", deckBuilder.transform).transform;
		List<DeckBuilderMode> modes = new List<DeckBuilderMode>();
		List<UISelectable> modeItems = new List<UISelectable>();
		// One deck builder mode each for encounters and equipment. Each mode's deck container gets
		// a selectable item, and all deck containers share the one DeckBuilderDeckLayout prefab in
		// place of the layout that Container assigned.
		foreach (Type type in new[] { typeof(EncounterDeckBuilderMode), typeof(EquipmentDeckBuilderMode) })
		{
			DeckBuilderMode mode = (DeckBuilderMode)Node(type.Name, decks).AddComponent(type);
			DeckInfoPanel info = Child<DeckInfoPanel>("Info", mode.transform);
			Labels(info, "m_title", "m_counter", "m_status");
			Set(mode, "m_infoPanel", info);
			CardContainer container = Container(typeof(CardContainer), "Deck", mode.transform);
			modeItems.Add(container.gameObject.AddComponent<UISelectableItem>());
			Set(container, "m_layoutPrefab", deckLayout);
			Set(mode, "m_container", container);
			Set(mode, "m_selectedSprite", Node("Selected", mode.transform));
			Set(mode, "m_categoryMarkerPrefab", marker);
			Set(mode, "m_lightTransform", mode.transform);
			if (mode is EquipmentDeckBuilderMode)
			{
				Set(mode, "m_deckBuilder", deckBuilder);
			}
			modes.Add(mode);
		}
		Set(deckBuilder, "m_modes", modes.ToArray());
		// The mode group starts on the encounter deck's item, and the equipment deck's item is
		// added after it.
		UISelectableGroup modeGroup = Group(decks.gameObject, modeItems[0]);
		modeGroup.Selectables.Add(modeItems[1]);
		Set(deckBuilder, "m_modeSelectableGroup", modeGroup);
		EvaluationPanel evaluation = Child<EvaluationPanel>("EvaluationPanel", deckBuilder.transform);
		EvaluationCategoryBar bar = Prefab<EvaluationCategoryBar>("EvaluationCategoryBar");
		Set(bar, "m_icon", bar.gameObject.AddComponent<UISprite>());
		UIProgressBar quantityBar = bar.gameObject.AddComponent<UIProgressBar>();
		quantityBar.foregroundWidget = Child<UISprite>("Foreground", bar.transform);
		Set(bar, "m_quantityBar", quantityBar);
		Set(bar, "m_label", Child<UILabel>("Label", bar.transform));
		Set(bar, "m_arrows", Node("Arrows", bar.transform));
		Set(evaluation, "m_barPrefab", bar);
		Set(evaluation, "m_barTransform", evaluation.transform);
		Set(evaluation, "m_deckBuilder", deckBuilder);
		Set(evaluation, "m_categoryIcons", new[] { Child<UISprite>("EncounterIcon", evaluation.transform), Child<UISprite>("EquipmentIcon", evaluation.transform) });
		Set(evaluation, "m_selectableGroup", Selectable(evaluation, "m_selectable", "Back", evaluation.transform));
		Set(deckBuilder, "m_evaluatePanel", evaluation);
		Set(uiManager, "m_deckBuilder", deckBuilder);
		MainNavBar primaryNavBar = NavBar<MainNavBar>("PrimaryNavBar", uiManager.transform);
		Set(primaryNavBar, "m_activeInShop", true);
		Set(uiManager, "m_primaryNavBar", primaryNavBar);
		Set(uiManager, "m_handsTween", Child<UITween>("Hands", uiManager.transform));
		InputScreen inputScreen = Child<InputScreen>("InputScreen", uiManager.transform);
		Selectable(inputScreen, "m_selectable", "ClickToContinue", inputScreen.transform);
		Set(uiManager, "m_inputScreen", inputScreen);
		Set(uiManager, "m_darken", Darken("Darken", uiManager.transform));
		UIDeathPanel deathPanel = Child<UIDeathPanel>("DeathPanel", uiManager.transform);
		Set(deathPanel, "m_selectableGroup", Selectable(deathPanel, "m_selectable", "ClickToContinue", deathPanel.transform));
		Set(deathPanel, "m_tween", Child<UITween>("Tween", deathPanel.transform));
		Set(deathPanel, "m_contextText", Child<UILabel>("Context", deathPanel.transform));
		Set(deathPanel, "m_cardContainer", Container(typeof(CardContainer), "DeathCard", deathPanel.transform));
		Set(deathPanel, "m_deathCardPrefab", CardPrefab<DeathCard>("death_card", template));
		Set(deathPanel, "m_healthString", "DEATH_HEALTH");
		Set(deathPanel, "m_foodString", "DEATH_FOOD");
		Set(deathPanel, "m_forfeitString", "DEATH_FORFEIT");
		Set(uiManager, "m_deathPanel", deathPanel);
		ComparePanelManager comparePanel = Child<ComparePanelManager>("ComparePanel", uiManager.transform);
		Set(comparePanel, "m_newPanel", CardInfoPanel("New", comparePanel.transform));
		Set(uiManager, "m_comparePanelManager", comparePanel);

		// A null parent makes the slot a root in s_roots; it is then marked as a prefab.
		MapLayoutSlot slot = (MapLayoutSlot)Container(typeof(MapLayoutSlot), "MapLayoutSlot", null);
		Host.MarkPrefab(slot.gameObject);
		slot.gameObject.AddComponent<UISelectableItem>();
		Set(slot, "m_simplePathNode", Child<SimplePathNode>("PathNode", slot.transform));
		DungeonManager dungeonManager = Root<DungeonManager>("DungeonManager");
		// The first layout has one Default node. Each three-node layout places its Boss or Stairs
		// node at grid (1, 0), as traced in MapLayout.
		Set(dungeonManager, "m_mapLayouts", new List<MapLayout>
		{
			MapLayout("map_layout_1", slot, MapLayoutSlot.Category.Default),
			MapLayout("map_layout_3", slot, MapLayoutSlot.Category.Default, MapLayoutSlot.Category.Default, MapLayoutSlot.Category.Boss | MapLayoutSlot.Category.Stairs),
			MapLayout("map_layout_3b", slot, MapLayoutSlot.Category.Default, MapLayoutSlot.Category.Default, MapLayoutSlot.Category.Boss | MapLayoutSlot.Category.Stairs),
		});
		Set(dungeonManager, "m_dungeonPrefab", Prefab<Dungeon>("Dungeon"));

		PlayerCounter playerCounter = Prefab<PlayerCounter>("PlayerCounter");
		Set(playerCounter, "m_model", Child<Model>("Model", playerCounter.transform));
		Set(playerCounter, "m_effectSet", playerCounter.gameObject.AddComponent<EffectSet>());
		Map mapObject = Root<Map>("Map");
		mapObject.gameObject.AddComponent<UISelectableGroup>();
		Set(mapObject, "m_playerCounterPrefab", playerCounter);
		Set(mapObject, "m_pathfinder", mapObject.gameObject.AddComponent<SimplePathFinder>());
		Set(mapObject, "m_layoutLocation", Node("LayoutLocation", mapObject.transform).transform);
		Set(mapObject, "m_stairCardPrefab", s_stairCard);
		Set(mapObject, "m_shopCardPrefabs", new[] { new Map.ShopCardDescriptor { Prefab = s_shopCard } });

		CardManager cardManager = Root<CardManager>("CardManager");
		// The array holds only the cards added to s_cards before this point, including death_card
		// built for the death panel above.
		Set(cardManager, "m_cards", s_cards.ToArray());
		Set(cardManager, "m_cardFlightPaths", new[] { new CardManager.CardFlightPath { Name = "move_card_card_container" } });
		// A flat curve that keeps the value 0.1 from time 0 to time 1.
		Set(cardManager, "m_drawSpeed", AnimationCurve.Linear(0f, 0.1f, 1f, 0.1f));

		DeckManager deckManager = Root<DeckManager>("DeckManager");
		// Every field of DeckManager or its game-side base classes that holds a CardContainer gets
		// a new container of the field's declared type. The container is named after the field
		// without its first two characters, and the declared type decides which layout Container
		// picks.
		foreach (FieldInfo field in Fields(typeof(DeckManager)))
		{
			if (typeof(CardContainer).IsAssignableFrom(field.FieldType))
			{
				field.SetValue(deckManager, Container(field.FieldType, field.Name.Substring(2), deckManager.transform));
			}
		}
		// This read and the StartingDeck read further down come after the loop above, which fills
		// DeckManager's container fields.
		ZoomContainer zoom = deckManager.ZoomContainer;
		zoom.gameObject.AddComponent<MotionController>();
		Set(zoom, "m_selectableGroup", zoom.gameObject.AddComponent<UISelectableGroup>());
		Set(zoom, "m_cardsSelectable", true);
		EncounterZoomPanelLayout zoomPanelLayout = Prefab<EncounterZoomPanelLayout>("EncounterZoomPanel");
		Labels(zoomPanelLayout, "m_titleLabel", "m_descriptionLabel", "m_loreLabel");
		Set(zoom, "m_encounterPanelLayoutPrefab", zoomPanelLayout);
		Set(zoom, "m_panelLayoutTransform", Node("PanelLayout", zoom.transform).transform);
		Set(zoom, "m_panelTween", Child<UITween>("PanelTween", zoom.transform));

		CourtCardManager courtCardManager = Root<CourtCardManager>("CourtCardManager");
		Set(courtCardManager, "m_courtCardPrefabs", s_courtCards);
		CabinetContainer cabinet = (CabinetContainer)Container(typeof(CabinetContainer), "CourtCabinet", courtCardManager.transform);
		CabinetContainer nextCabinet = (CabinetContainer)Container(typeof(CabinetContainer), "CourtCabinet2", courtCardManager.transform);
		Set(courtCardManager, "m_courtCardContainers", new[] { cabinet, nextCabinet });
		// The cabinet group starts on the first cabinet. GameState_Cabinet and the start options
		// both use this same group.
		UISelectableGroup cabinetGroup = Group(courtCardManager.gameObject, cabinet.gameObject.AddComponent<UISelectableItem>());
		cabinetGroup.Selectables.Add(nextCabinet.gameObject.AddComponent<UISelectableItem>());
		Set(game.GetComponentInChildren<GameState_Cabinet>(), "m_cabinetSelectableGroup", cabinetGroup);
		Set(uiManager, "m_startOptions", StartOptions(uiManager.transform, deckManager.StartingDeck.LayoutPrefab, cabinetGroup));
		Set(courtCardManager, "m_cabinetAnimation", courtCardManager.gameObject.AddComponent<Animation>());
		Set(courtCardManager, "m_cabinetOpenAnimation", "cabinet_open");
		Set(courtCardManager, "m_cabinetCloseAnimation", "cabinet_close");

		CardCamera cardCamera = Root<CardCamera>("CardCamera");
		// Four fixed cameras, each with its own Camera. Each one goes into the field built from
		// its name, for example m_courtCamera.
		foreach (string name in new[] { "attract", "court", "deckBuilder", "deckBuilderSecondary" })
		{
			FixedCamera fixedCamera = Child<FixedCamera>(name + "Camera", cardCamera.transform);
			fixedCamera.gameObject.AddComponent<Camera>();
			Set(cardCamera, "m_" + name + "Camera", fixedCamera);
		}
		Child<Camera>("VideoCamera", cardCamera.transform).gameObject.AddComponent<VideoCamera>();

		Model dealerModel = Prefab<Model>("DealerModel");
		// For example, a state named "Reaction..." gets a 4-second clip, and every other dealer
		// state gets 0.5 seconds.
		foreach (AnimationState state in Animated<Dealer_GameController>(dealerModel, "DealerAnimStateMachine", Enum.GetNames(typeof(Dealer.Animation))))
		{
			// The dealer's reactions to a won court card play while the level closes.
			Host.SetClipLength(state.clip, state.name.StartsWith("Reaction") ? s_dealerReactionLength : s_dealerClipLength);
		}
		Set(Root<Dealer>("Dealer"), "m_modelPrefab", dealerModel);

		Root<Voice>("Voice");
		Model tableModel = Root<Model>("CardTable");
		List<string> tableAnimations = new List<string>(Enum.GetNames(typeof(CardTable.Animation)));
		List<Model.AttachNode> tokenBones = new List<Model.AttachNode>();
		// For bones 1 to 3, this adds BetToken, BetTokenMany, LoseToken and LoseAllTokens with the
		// bone number appended, such as "LoseToken2". That gives 12 extra animation names, plus
		// one attach node per bone from "Token1" to "Token3".
		for (int bone = 1; bone <= s_tokenBones; ++bone)
		{
			foreach (CardTable.Animation animation in new[] { CardTable.Animation.BetToken, CardTable.Animation.BetTokenMany, CardTable.Animation.LoseToken, CardTable.Animation.LoseAllTokens })
			{
				tableAnimations.Add(animation.ToString() + bone);
			}
			tokenBones.Add(new Model.AttachNode { Name = "Token" + bone, Transform = Node("Token" + bone, tableModel.transform).transform });
		}
		Set(tableModel, "m_attachNodes", tokenBones.ToArray());
		Animated<CardTable_GameController>(tableModel, "CardTableAnimStateMachine", tableAnimations);
		CardTable table = tableModel.gameObject.AddComponent<CardTable>();
		TokenFloater floater = Child<TokenFloater>("TokenFloater", table.transform);
		Set(floater, "m_torus", floater.gameObject.AddComponent<Torus>());
		Set(floater, "m_focusTransform", floater.transform);
		Set(floater, "m_selectableGroup", floater.gameObject.AddComponent<UISelectableGroup>());
		Set(table, "m_tokenFloater", floater);

		// The other parts' builders take the objects made above, so they run after them.
		BuildEncounterUI(uiManager, cardManager, deckManager, template);
		BuildMenus(menuManager, uiManager);
		BuildInventory(menuManager, uiManager);
		BuildCombat(game, uiManager);
		// Must stay last so that it reaches every root created by Build and by the other parts'
		// builders.
		DeserializeRoots();
	}

	/// <summary>
	/// What loading the scene does for every object built since s_roots was last cleared.
	/// </summary>
	private static void DeserializeRoots()
	{
		// Every root is visited, including prefabs and cached layouts. With includeInactive set to
		// true, behaviours on inactive objects such as nav bar buttons and the title screen are
		// also filled.
		foreach (GameObject root in s_roots)
		{
			foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
			{
				Deserialize(behaviour, 0);
			}
		}
	}

	/// <summary>
	/// Creates an empty GameObject. With a parent it is attached under it; without one it is
	/// recorded in s_roots so DeserializeRoots reaches it later.
	/// </summary>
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

	/// <summary>
	/// A root that persists across level loads.
	/// </summary>
	private static T Root<T>(string a_name) where T : Component
	{
		GameObject gameObject = Node(a_name, null);
		gameObject.AddComponent<DontDestroyOnLoad>();
		return gameObject.AddComponent<T>();
	}

	private static T Child<T>(string a_name, Transform a_parent) where T : Component
	{
		return Node(a_name, a_parent).AddComponent<T>();
	}

	/// <summary>
	/// A parentless object marked as a prefab. Because it is also a root, DeserializeRoots visits
	/// it.
	/// </summary>
	private static T Prefab<T>(string a_name) where T : Component
	{
		GameObject gameObject = Node(a_name, null);
		Host.MarkPrefab(gameObject);
		return gameObject.AddComponent<T>();
	}

	/// <summary>
	/// The cabinet's start options: start the run or alter the deck, the court card's panels and
	/// the title screen that leads to the deck builder.
	/// </summary>
	private static StartOptions StartOptions(Transform a_parent, CardContainerLayout a_layout, UISelectableGroup a_cabinetGroup)
	{
		// The start options' group starts on the first button added, which is Start, followed by
		// AlterDeck.
		StartOptions startOptions = Child<StartOptions>("StartOptions", a_parent);
		UISelectableGroup group = startOptions.gameObject.AddComponent<UISelectableGroup>();
		Set(startOptions, "m_selectableGroup", group);
		Set(startOptions, "m_startButton", StartOptionButton("Start", group));
		Set(startOptions, "m_alterDeckButton", StartOptionButton("AlterDeck", group));
		StartOptionsContainer container = Child<StartOptionsContainer>("Container", startOptions.transform);
		Set(container, "m_layoutPrefab", a_layout);
		SelectableCards(container, a_cabinetGroup);
		// Each position transform is named after its field without "m_", for example
		// "leftPosition".
		foreach (string position in new[] { "m_leftPosition", "m_rightPosition", "m_alterationsPosition" })
		{
			Set(container, position, Node(position.Substring(2), container.transform).transform);
		}
		Set(container, "m_courtCardPanel", InfoPanel<CourtCardLorePanel>("CourtCardPanel", startOptions.transform, "m_titleLabel", "m_descriptionLabel", "m_loreLabel"));
		Set(container, "m_lorePanel", InfoPanel<CourtCardLorePanel>("LorePanel", startOptions.transform, "m_titleLabel", "m_descriptionLabel", "m_loreLabel"));
		Set(container, "m_upgradePanel", InfoPanel<UpgradeCardInfoPanel>("UpgradePanel", startOptions.transform, "m_titleLabel", "m_descriptionLabel"));
		Set(container, "m_shadow", Child<UISprite>("Shadow", startOptions.transform));
		Set(startOptions, "m_container", container);

		GameObject titleObject = Node("TitleScreen", startOptions.transform);
		// The title screen starts inactive. DeserializeRoots still reaches its behaviours because
		// it includes inactive children.
		titleObject.SetActive(false);
		TitleScreen title = titleObject.AddComponent<TitleScreen>();
		UITexture texture = titleObject.AddComponent<UITexture>();
		FadeUITexture fade = titleObject.AddComponent<FadeUITexture>();
		Set(fade, "m_texture", texture);
		Set(title, "m_uiTexture", texture);
		// A one-element array whose single element is null.
		Set(title, "materials", new Material[1]);
		Set(title, "m_fade", fade);
		Selectable(title, "m_selectable", "ClickToContinue", titleObject.transform);
		title.Selectable.gameObject.AddComponent<BoxCollider>();
		Set(startOptions, "m_titleScreen", title);
		return startOptions;
	}

	private static StartOptionButton StartOptionButton(string a_name, UISelectableGroup a_group)
	{
		StartOptionButton button = Child<StartOptionButton>(a_name, a_group.transform);
		button.gameObject.AddComponent<BoxCollider>();
		UISelectableItem selectable = button.gameObject.AddComponent<UISelectableItem>();
		a_group.Selectables.Add(selectable);
		// Only the first button added to a group becomes its initial selection; later buttons
		// leave it unchanged.
		a_group.InitialSelection = a_group.InitialSelection ?? selectable;
		Set(button, "m_selectable", selectable);
		Set(button, "m_selectedSprite", Child<UISprite>("Selected", button.transform));
		Set(button, "m_unselectedSprite", Child<UISprite>("Unselected", button.transform));
		return button;
	}

	private static T InfoPanel<T>(string a_name, Transform a_parent, params string[] a_labels) where T : CourtCardInfoPanel
	{
		T panel = Child<T>(a_name, a_parent);
		Set(panel, "m_background", panel.gameObject.AddComponent<UISprite>());
		Labels(panel, a_labels);
		return panel;
	}

	/// <summary>
	/// An encounter prefab tagged with the map slot category it may be placed in.
	/// </summary>
	private static Encounter EncounterPrefab(string a_name, MapLayoutSlot.Category a_category)
	{
		Encounter encounter = Prefab<Encounter>(a_name);
		Set(encounter, "m_mapCategory", a_category);
		return encounter;
	}

	/// <summary>
	/// Builds the card like the general overload and also links it to its encounter prefab.
	/// </summary>
	private static Card CardPrefab<T>(string a_id, CardTemplate a_template, Encounter a_encounter) where T : EncounterCard
	{
		Card card = CardPrefab<T>(a_id, a_template);
		Set(card, "m_encounterPrefab", a_encounter);
		return card;
	}

	/// <summary>
	/// Lays nodes out two per column, and needs at least one category, because the entry and start
	/// node is nodes[0]. For three categories: i = 0 gives grid (0, 0), i = 1 gives (0, 1), and i =
	/// 2 gives (1, 0), placed at local positions (0, 0, 0), (0, 0, -1) and (1, 0, 0).
	/// </summary>
	private static MapLayout MapLayout(string a_name, MapLayoutSlot a_slotPrefab, params MapLayoutSlot.Category[] a_categories)
	{
		MapLayout mapLayout = Prefab<MapLayout>(a_name);
		List<MapLayoutNode> nodes = new List<MapLayoutNode>();
		for (int i = 0; i < a_categories.Length; ++i)
		{
			int x = i / 2;
			int y = i % 2;
			MapLayoutNode node = Child<MapLayoutNode>("MapLayoutNode (" + x + ", " + y + ")", mapLayout.transform);
			node.transform.localPosition = new Vector3(x, 0f, -y);
			node.GridPosition = new Vector2(x, y);
			node.AllowedCategories = a_categories[i];
			nodes.Add(node);
		}
		Set(mapLayout, "m_slotPrefab", a_slotPrefab);
		Set(mapLayout, "m_nodes", nodes);
		Set(mapLayout, "m_entryNode", nodes[0]);
		Set(mapLayout, "m_playerStartNode", nodes[0]);
		return mapLayout;
	}

	/// <summary>
	/// Each card prefab is added to s_cards, uses its id as both its data id and its title, and
	/// uses the same template for its 3D and 2D template prefabs.
	/// </summary>
	private static Card CardPrefab<T>(string a_id, CardTemplate a_template) where T : Card
	{
		T card = Prefab<T>(a_id);
		s_cards.Add(card);
		card.gameObject.AddComponent<MotionController>();
		Set(card, "m_cardData", new CardData(a_id));
		Set(card, "m_title", a_id);
		Set(card, "m_cardTemplatePrefab", a_template);
		Set(card, "m_cardTemplate2DPrefab", a_template);
		return card;
	}

	/// <summary>
	/// Every menu gets a Transition child named "Panel". Build relies on this when it looks up the
	/// select mode menu's Transition.
	/// </summary>
	private static Menu Menu(string a_name, Transform a_parent)
	{
		Menu menu = Child<Menu>(a_name, a_parent);
		Child<Transition>("Panel", menu.transform);
		return menu;
	}

	/// <summary>
	/// Requires the state's m_initialMenu to be set already, which Build does when it creates each
	/// state.
	/// </summary>
	private static void ClickToContinue(GameState a_state)
	{
		Selectable(a_state, "m_selectableItem", "ClickToContinue", Get<Menu>(a_state, "m_initialMenu").transform);
	}

	/// <summary>
	/// An item under a_parent set in a_owner's field a_field, and a group on a_owner that starts on it.
	/// </summary>
	private static UISelectableGroup Selectable(Component a_owner, string a_field, string a_name, Transform a_parent)
	{
		// Because the group is added to a_owner's object, one owner can hold only one such group.
		UISelectableItem item = Child<UISelectableItem>(a_name, a_parent);
		Set(a_owner, a_field, item);
		return Group(a_owner.gameObject, item);
	}

	/// <summary>
	/// A card template prefab with its collider, effects and counter.
	/// </summary>
	private static T Template<T>(string a_name) where T : CardTemplate
	{
		T template = Prefab<T>(a_name);
		template.gameObject.AddComponent<ColliderProxy>();
		Set(template, "m_effectSet", template.gameObject.AddComponent<EffectSet>());
		Labels(template, "m_counter");
		return template;
	}

	private static UICardInfoPanel CardInfoPanel(string a_name, Transform a_parent)
	{
		UICardInfoPanel panel = Child<UICardInfoPanel>(a_name, a_parent);
		Labels(panel, "m_name", "m_stat", "m_value", "m_description");
		Set(panel, "m_tween", Child<UITween>("Tween", panel.transform));
		return panel;
	}

	private static UIDarken Darken(string a_name, Transform a_parent)
	{
		UIDarken darken = Child<UIDarken>(a_name, a_parent);
		FadeUITexture fade = darken.gameObject.AddComponent<FadeUITexture>();
		Set(fade, "m_texture", darken.gameObject.AddComponent<UITexture>());
		Set(darken, "m_fade", fade);
		return darken;
	}

	/// <summary>
	/// Each label child is named after its field without its first two characters, so "m_title"
	/// gives a child "title".
	/// </summary>
	private static void Labels(Component a_owner, params string[] a_fields)
	{
		foreach (string field in a_fields)
		{
			Set(a_owner, field, Child<UILabel>(field.Substring(2), a_owner.transform));
		}
	}

	/// <summary>
	/// A controller of type T running a library whose graph "Default" starts on "Idle" and plays
	/// each of a_animations (a graph "Move" plays a_moves after its first), with the float variables
	/// a_variables, and a clip for each of their states.
	/// </summary>
	private static Animation Animated<T>(Model a_model, string a_library, IEnumerable<string> a_animations, string[] a_variables = null, string[] a_moves = null) where T : SageController
	{
		// "Idle" always leads the Default graph. Any "Idle" inside a_animations is filtered out so
		// it is not listed twice.
		Dictionary<string, List<string>> graphs = new Dictionary<string, List<string>> { { "Default", new List<string> { "Idle" } } };
		graphs["Default"].AddRange(a_animations.Where(a_animation => a_animation != "Idle"));
		if (a_moves != null)
		{
			graphs["Move"] = new List<string>(a_moves);
		}
		Animation animation = a_model.gameObject.AddComponent<Animation>();
		foreach (List<string> states in graphs.Values)
		{
			foreach (string name in states)
			{
				AnimationState state = animation[name];
			}
		}
		// The controller is stored on the model's m_animator, and its library is built from the
		// graphs. A null a_variables becomes an empty array.
		a_model.m_animator = a_model.gameObject.AddComponent<T>();
		a_model.m_animator.libraryAsset = SageLibraries.Build(a_library, graphs, a_variables ?? new string[0]);
		a_model.gameObject.AddComponent<AnimatorEvents>();
		return animation;
	}

	/// <summary>
	/// The group takes its selection category from the item and starts on that item.
	/// </summary>
	private static UISelectableGroup Group(GameObject a_gameObject, UISelectable a_item)
	{
		UISelectableGroup group = a_gameObject.AddComponent<UISelectableGroup>();
		group.SelectionCategory = a_item.SelectionCategory;
		group.InitialSelection = a_item;
		group.Selectables.Add(a_item);
		return group;
	}

	private static T NavBar<T>(string a_name, Transform a_parent) where T : NavBar
	{
		GameObject gameObject = Node(a_name, a_parent);
		gameObject.AddComponent<Transition>();
		T navBar = gameObject.AddComponent<T>();
		Set(navBar, "m_title", Child<UILabel>("Title", gameObject.transform));
		// Each NavBarButton field of T or its game-side base classes gets an inactive child named
		// after the field without "m_", plus a label. For example, m_aButton gets a child
		// "aButton" that sends "AButtonPress" to the nav bar's object.
		foreach (FieldInfo field in Fields(typeof(T)))
		{
			if (field.FieldType == typeof(NavBar.NavBarButton))
			{
				GameObject button = Node(field.Name.Substring(2), gameObject.transform);
				button.SetActive(false);
				field.SetValue(navBar, new NavBar.NavBarButton { Group = button.transform, Label = Child<UILabel>("Label", button.transform) });
				string press;
				if (s_navBarPresses.TryGetValue(field.Name, out press))
				{
					UIButtonMessage message = button.AddComponent<UIButtonMessage>();
					message.target = gameObject;
					message.functionName = press;
				}
			}
		}
		return navBar;
	}

	private static CardContainer Container(Type a_type, string a_name, Transform a_parent)
	{
		CardContainer container = (CardContainer)Node(a_name, a_parent).AddComponent(a_type);
		// The first matching rule decides the layout. An AttractContainer gets
		// AttractContainerLayout, a CardBrowser gets CardBrowserLayout, a Hand or the name
		// "deckChangesContainer" gets HandLayout, a name ending in "Spread" gets SpreadLayout, and
		// anything else gets the base CardContainerLayout.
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
		// The first container that needs a layout type creates its prefab as a root. Later ones
		// reuse it, so changing a shared layout affects every container that uses that type.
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
		// Only container types that declare m_selectableItem get a "Selectable" child item; for
		// other types, Set would throw.
		if (Field(a_type, "m_selectableItem") != null)
		{
			Set(container, "m_selectableItem", Child<UISelectableItem>("Selectable", container.transform));
		}
		return container;
	}

	private static IEnumerable<FieldInfo> Fields(Type a_type)
	{
		// Walks from the given type up its base classes and stops at the first class from Unity's
		// own assembly, so MonoBehaviour's and Component's fields are never listed. A derived
		// class's fields come before its base's.
		for (Type type = a_type; type != null && type.Assembly != typeof(MonoBehaviour).Assembly; type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(s_fieldFlags))
			{
				yield return field;
			}
		}
	}

	/// <summary>
	/// Returns the first field with that name, so a derived class's field hides a base field with
	/// the same name. Returns null when no field matches.
	/// </summary>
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

	/// <summary>
	/// A misspelled field name fails immediately with MissingFieldException. A value of the wrong
	/// type makes FieldInfo.SetValue throw.
	/// </summary>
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
			// Skips readonly fields, [NonSerialized] fields, non-public fields without
			// [SerializeField], and fields already set. A value-type field boxes to a non-null
			// object, so it is always skipped. A string that is already set, such as
			// "DEATH_HEALTH", is kept.
			if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)) || field.GetValue(a_target) != null)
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
