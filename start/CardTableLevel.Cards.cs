/*
 * Builds the card table's cards and encounter UI in code. BuildCards creates the card, equipment,
 * encounter, token and court prefabs and keeps them in static lists and fields. BuildEncounterUI
 * assembles the encounter panel, chance cards, stat cards and floating text, and wires them into
 * the UI, card and deck managers. Small helpers create each piece as a child object and fill
 * fields by the names passed to Set. BuildCards clears its lists and reassigns its fields each
 * time it runs, so a second build replaces the first rather than adding to it.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class CardTableLevel
{
	/// <summary>
	/// The scene names go to SceneOf for the shop and combat levels. The spawner paths are set on
	/// the monster card and on the court cards.
	/// </summary>
	public const string ShopLevelName = "shop_level";
	public const string CombatLevelName = "combat_level";
	public const string MonsterSpawnerPath = "Spawners/monster";
	public const string CourtSpawnerPath = "Spawners/court";

	private static readonly List<Card> s_cards = new List<Card>();
	/// <summary>
	/// s_collection holds the starting collection: the four crossroads cards, the first court card,
	/// and the sword, axe, mace, shield and food cards, ten in all.
	/// </summary>
	private static readonly List<Card> s_collection = new List<Card>();
	/// <summary>
	/// Two court cards, of difficulty 1 and 2. The second one reaches the collection only through
	/// the first one's token.
	/// </summary>
	private static SpecialEncounterCard[] s_courtCards;
	private static Card[] s_initialCards;
	private static StairCard s_stairCard;
	private static EncounterCard s_shopCard;
	private static UpgradeCard s_upgradeCard;

	/// <summary>
	/// The cards a run deals and the encounters behind them: four encounter cards at a crossroads
	/// whose choices lead to each kind of result, the stairs, whose encounter leads to the
	/// next level, two court cards and the boss cards their deck changes bring, and the loot, gear,
	/// blessing and monster cards the choices draw.
	/// </summary>
	private static void BuildCards(CardTemplate a_template)
	{
		s_cards.Clear();
		s_collection.Clear();
		// The last argument becomes the card's m_value. Food is worth 2, and its own event result
		// adds 2 food.
		FortuneCard food = CardPrefab<FortuneCard>("food_card", a_template, 2);
		Set(food, "m_type", FortuneCard.FortuneType.Supply);
		food.EventResults = new List<EncounterEventResult> { StatResult(food.transform, PlayerStatEventResult.PlayerResourceEnum.Food, PlayerStatMetaModifier.PlayerStatEnum.Food, 2f) };
		MonsterCard monster = CardPrefab<MonsterCard>("monster_card", a_template, 1);
		Set(monster, "m_aiSpawnerPath", MonsterSpawnerPath);
		// Each equipment card is worth 5 and refers to its equipment by a registered resource
		// path, for example "Equipment/sword".
		EquipmentCard sword = EquipmentCardPrefab<Weapon>("sword_card", "sword", a_template);
		EquipmentCard axe = EquipmentCardPrefab<Weapon>("axe_card", "axe", a_template);
		EquipmentCard mace = EquipmentCardPrefab<Weapon>("mace_card", "mace", a_template);
		EquipmentCard shield = EquipmentCardPrefab<Shield>("shield_card", "shield", a_template);
		// The blessing card is worth 0. It carries the blessing modifier together with a gold
		// meta-modifier whose multiplier is 2.
		ModifierCard blessing = CardPrefab<ModifierCard>("blessing_card", a_template, 0);
		blessing.Type = ModifierCard.ModifierType.Blessing;
		blessing.ModiferPrefab = Prefab<Modifier>("blessing_modifier");
		GoldMetaModifier doubleGold = Child<GoldMetaModifier>("DoubleGold", blessing.transform);
		Set(doubleGold, "m_multiplier", 2f);
		blessing.MetaModifiers = new List<MetaModifier> { doubleGold };

		Encounter crossroads = EncounterPrefab("crossroads_encounter", MapLayoutSlot.Category.Default);
		// The crossroads is tagged with each of these categories, combined as flags with |.
		crossroads.Categories = Encounter.Category.Token | Encounter.Category.Equipment | Encounter.Category.Supply | Encounter.Category.Health | Encounter.Category.Blessing | Encounter.Category.Chance | Encounter.Category.Combat;
		EncounterEvent start = StartingEvent(crossroads, "ENCOUNTER_CROSSROADS");
		// Forage gives 3 gold with WinTokens set, plus 2 food and -1 health. All three results go
		// into its success result.
		PlayerStatEventResult forageGold = StatResult(start.transform, PlayerStatEventResult.PlayerResourceEnum.Gold, PlayerStatMetaModifier.PlayerStatEnum.Gold, 3f);
		forageGold.WinTokens = true;
		AddChoice(start, "Forage", forageGold,
			StatResult(start.transform, PlayerStatEventResult.PlayerResourceEnum.Food, PlayerStatMetaModifier.PlayerStatEnum.Food, 2f),
			StatResult(start.transform, PlayerStatEventResult.PlayerResourceEnum.Health, PlayerStatMetaModifier.PlayerStatEnum.Health, -1f));
		// Gamble's success adds 10 gold and sets CardCount to 2. Its failure sets CardCount to 1,
		// shows "Gamble lost" and costs 1 food.
		Choice gamble = AddChoice(start, "Gamble", StatResult(start.transform, PlayerStatEventResult.PlayerResourceEnum.Gold, PlayerStatMetaModifier.PlayerStatEnum.Gold, 10f));
		gamble.SuccessResult.CardCount = 2;
		gamble.FailureResult.CardCount = 1;
		gamble.FailureResult.ResultText = "Gamble lost";
		gamble.FailureResult.EncounterEventResults.Add(StatResult(start.transform, PlayerStatEventResult.PlayerResourceEnum.Food, PlayerStatMetaModifier.PlayerStatEnum.Food, -1f));
		// Search offers 3 equipment cards, with RequiredCards set to 1.
		ChooseCardEventResult choose = Child<ChooseCardEventResult>("ChooseCard", start.transform);
		choose.CardType = CardType.Equipment;
		choose.NumCards = 3;
		choose.RequiredCards = 1;
		AddChoice(start, "Search", choose);
		AddChoice(start, "Arm", Draw(start.transform, sword, axe));
		AddChoice(start, "Pray", Draw(start.transform, blessing));
		// Trade opens the shop level with food to buy and items to sell. Its only food stock is
		// the food card built above.
		ShopEventResult shop = Child<ShopEventResult>("Shop", start.transform);
		Set(shop, "m_scene", SceneOf(shop.transform, ShopLevelName));
		shop.Stock = new List<Shop.Stock> { Shop.Stock.BuyFood, Shop.Stock.SellItems };
		shop.BuyFood = new List<Card> { food };
		AddChoice(start, "Trade", shop);
		CombatEventResult fight = Child<CombatEventResult>("Combat", start.transform);
		fight.Scene = SceneOf(fight.transform, CombatLevelName);
		// Fight draws the monster card first and then starts combat in the combat level; the
		// results run in the order passed.
		AddChoice(start, "Fight", Draw(start.transform, monster), fight);
		AddChoice(start, "Leave", Child<AlphaCompleteEventResult>("AlphaComplete", start.transform));
		AddChoice(start, "Scout", Child<SpiceCardEventResult>("SpiceCard", start.transform));
		// Each crossroads card carries this token, and the token's CardsToAdd set holds the
		// monster card.
		Token crossroadsToken = TokenPrefab("crossroads_token", monster);

		// Four encounter cards share the one crossroads encounter and its token. Their ids run
		// from encounter_card_1 to encounter_card_4.
		s_initialCards = new Card[4];
		for (int i = 0; i < s_initialCards.Length; ++i)
		{
			s_initialCards[i] = CardPrefab<EncounterCard>("encounter_card_" + (i + 1), a_template, crossroads);
			Set(s_initialCards[i], "m_tokenPrefabs", new[] { crossroadsToken });
		}

		// A won court card's token brings the next court card into the collection in its place.
		s_courtCards = new[] { CourtCardPrefab("", 1, a_template), CourtCardPrefab("_2", 2, a_template) };
		// Along with the second court card, this token adds crossroads card 1. The second court
		// card's token adds only crossroads card 1, so the chain stops there.
		Token courtToken = TokenPrefab("court_token", s_initialCards[0], s_courtCards[1]);
		CardSet wonCourtCard = Child<CardSet>("CardsToRemove", courtToken.transform);
		Set(wonCourtCard, "m_cards", new List<Card> { s_courtCards[0] });
		Set(courtToken, "m_cardSetToRemove", wonCourtCard);
		Set(s_courtCards[0], "m_tokenPrefabs", new[] { courtToken });
		Set(s_courtCards[1], "m_tokenPrefabs", new[] { TokenPrefab("court_token_2", s_initialCards[0]) });
		// The boss card bets its court card's token, which winning the boss wins.
		foreach (SpecialEncounterCard courtCard in s_courtCards)
		{
			// Takes the boss card at index 0 of each court card's deck changes, where
			// CourtCardPrefab puts it. This must run after the court cards' token prefabs are set
			// above.
			Set(courtCard.DeckChanges.Cards[0], "m_tokenPrefabs", courtCard.TokenPrefabs);
		}

		Encounter stairEncounter = EncounterPrefab("stair_encounter", MapLayoutSlot.Category.Stairs);
		EncounterEvent stairEvent = StartingEvent(stairEncounter, "ENCOUNTER_STAIRS");
		AddChoice(stairEvent, "Descend", Child<ExitMapEventResult>("ExitMap", stairEvent.transform));
		s_stairCard = (StairCard)CardPrefab<StairCard>("stair_card", a_template, stairEncounter);
		// The exit stairs are offered again after a Continue; Map never re-examines the entrance.
		Set(s_stairCard, "m_canRepeat", true);
		// The shop card's encounter is created without a starting event.
		s_shopCard = (EncounterCard)CardPrefab<EncounterCard>("shop_card", a_template, EncounterPrefab("shop_encounter", MapLayoutSlot.Category.Default));
		s_collection.AddRange(s_initialCards);
		s_collection.Add(s_courtCards[0]);
		s_collection.AddRange(new Card[] { sword, axe, mace, shield, food });
		// Uses the two-argument CardPrefab, so no m_value is set on the upgrade card.
		s_upgradeCard = (UpgradeCard)CardPrefab<UpgradeCard>("upgrade_card", a_template);
	}

	/// <summary>
	/// Builds the card with the two-argument CardPrefab, then sets m_value. For example, equipment
	/// cards get 5, and blessing and stat cards get 0.
	/// </summary>
	private static T CardPrefab<T>(string a_id, CardTemplate a_template, int a_value) where T : Card
	{
		T card = (T)CardPrefab<T>(a_id, a_template);
		Set(card, "m_value", a_value);
		return card;
	}

	/// <summary>
	/// Only Weapon equipment gets a weapon type, and every weapon built here is a OneHandedSword.
	/// The equipment is registered under "Equipment/" plus its name before the card caches its data
	/// from it.
	/// </summary>
	private static EquipmentCard EquipmentCardPrefab<T>(string a_id, string a_equipment, CardTemplate a_template) where T : Equipment
	{
		T equipment = Prefab<T>(a_equipment);
		if (equipment is Weapon)
		{
			Set(equipment, "m_type", WeaponType.OneHandedSword);
		}
		Host.RegisterResource("Equipment/" + a_equipment, equipment);
		EquipmentCard card = CardPrefab<EquipmentCard>(a_id, a_template, 5);
		card.EquipmentRef = new EquipmentCard.CachedEquipmentReference { m_equipmentPrefabPath = "Equipment/" + a_equipment };
		card.EquipmentRef.CacheData(equipment);
		return card;
	}

	/// <summary>
	/// A court card with its boss card in its deck changes: the boss card's encounter draws the
	/// court card and fights its boss in the combat level; winning raises the player to a_difficulty.
	/// </summary>
	private static SpecialEncounterCard CourtCardPrefab(string a_suffix, int a_difficulty, CardTemplate a_template)
	{
		// The suffix is shared by the card and its encounters. For "_2" that gives court_card_2,
		// court_encounter_2 and boss_encounter_2.
		SpecialEncounterCard courtCard = (SpecialEncounterCard)CardPrefab<SpecialEncounterCard>("court_card" + a_suffix, a_template, EncounterPrefab("court_encounter" + a_suffix, MapLayoutSlot.Category.Default));
		Set(courtCard, "m_aiSpawnerPath", CourtSpawnerPath);
		// a_difficulty goes into m_tokenDifficulty, so the first court card gets 1 and the second
		// gets 2.
		Set(courtCard, "m_tokenDifficulty", a_difficulty);
		Encounter bossEncounter = EncounterPrefab("boss_encounter" + a_suffix, MapLayoutSlot.Category.Boss);
		bossEncounter.Categories = Encounter.Category.Combat;
		EncounterEvent bossEvent = StartingEvent(bossEncounter, "ENCOUNTER_COURT");
		CombatEventResult bossFight = Child<CombatEventResult>("Combat", bossEvent.transform);
		bossFight.Scene = SceneOf(bossFight.transform, CombatLevelName);
		CourtCardEventResult collect = Child<CourtCardEventResult>("CourtCard", bossEvent.transform);
		collect.WinTokens = true;
		// Face runs three results in order: it draws the court card, fights the boss in the combat
		// level, and then collects the court card with WinTokens set.
		AddChoice(bossEvent, "Face", Draw(bossEvent.transform, courtCard), bossFight, collect);
		// The deck changes hold a single boss card at index 0. BuildCards later gives that boss
		// card the court card's token prefabs.
		CardSet deckChanges = Child<CardSet>("DeckChanges", courtCard.transform);
		Set(deckChanges, "m_cards", new List<Card> { CardPrefab<EncounterCard>("boss_card" + a_suffix, a_template, bossEncounter) });
		Set(courtCard, "m_deckChanges", deckChanges);
		return courtCard;
	}

	/// <summary>
	/// Each token gets a selectable item, an id equal to its prefab id, a new effect set and a
	/// CardsToAdd set built from a_cardsToAdd. With no cards passed, that set is empty.
	/// </summary>
	private static Token TokenPrefab(string a_id, params Card[] a_cardsToAdd)
	{
		Token token = Prefab<Token>(a_id);
		token.gameObject.AddComponent<UISelectableItem>();
		Set(token, "m_id", a_id);
		Set(token, "m_effectSet", token.gameObject.AddComponent<EffectSet>());
		CardSet cardSet = Child<CardSet>("CardsToAdd", token.transform);
		Set(cardSet, "m_cards", new List<Card>(a_cardsToAdd));
		Set(token, "m_cardSetToAdd", cardSet);
		return token;
	}

	private static EncounterEvent StartingEvent(Encounter a_encounter, string a_text)
	{
		// The encounter's Id is taken from its object name. The Start event becomes its starting
		// event and is also listed among its child events.
		EncounterEvent start = Child<EncounterEvent>("Start", a_encounter.transform);
		start.Text = a_text;
		a_encounter.Id = a_encounter.name;
		a_encounter.StartingEvent = start;
		a_encounter.ChildEvents.Add(start);
		return start;
	}

	private static Choice AddChoice(EncounterEvent a_event, string a_text, params EncounterEventResult[] a_results)
	{
		// The choice object is named after a_text, and every result in a_results goes into the
		// success result in the order given. Its result text is a_text plus " done", for example
		// "Fight done".
		Choice choice = Child<Choice>(a_text, a_event.transform);
		choice.ChoiceText = a_text;
		choice.SuccessResult.ResultText = a_text + " done";
		choice.SuccessResult.EncounterEventResults.AddRange(a_results);
		a_event.Choices.Add(choice);
		return choice;
	}

	private static PlayerStatEventResult StatResult(Transform a_parent, PlayerStatEventResult.PlayerResourceEnum a_resource, PlayerStatMetaModifier.PlayerStatEnum a_stat, float a_value)
	{
		// The object is named after the resource, for example GoldResult. The result adds
		// Variable2's value to the stat named in Variable1, so an a_value of -1 lowers that stat
		// by 1.
		PlayerStatEventResult result = Child<PlayerStatEventResult>(a_resource + "Result", a_parent);
		result.PlayerResource = a_resource;
		result.Operator = PlayerStatEventResult.OperatorEnum.Add;
		result.Variable1 = new Player.Variable { playerStat = a_stat };
		result.Variable2 = new Player.Variable { value = a_value };
		return result;
	}

	private static DrawSpecificCardEventResult Draw(Transform a_parent, params Card[] a_cards)
	{
		DrawSpecificCardEventResult result = Child<DrawSpecificCardEventResult>("Draw", a_parent);
		// The card array is stored as the result's m_cardPrefabs.
		Set(result, "m_cardPrefabs", a_cards);
		return result;
	}

	private static Scene SceneOf(Transform a_parent, string a_sceneName)
	{
		// Scene child that names its level through m_sceneName.
		Scene scene = Child<Scene>("Scene", a_parent);
		Set(scene, "m_sceneName", a_sceneName);
		return scene;
	}

	/// <summary>
	/// The encounter event panel with its choice buttons, the card-choice caption and darken strip,
	/// the chance cards a choice with odds deals, and the stat hand's cards and the text floating
	/// from them.
	/// </summary>
	private static void BuildEncounterUI(UIManager a_uiManager, CardManager a_cardManager, DeckManager a_deckManager, CardTemplate a_template)
	{
		// The panel wakes after its buttons, so the click action it gives the continue button stays.
		Transform buttons = Node("EncounterEventButtons", a_uiManager.transform).transform;
		// The default button stays on the panel, but its selectable is disabled. The panel's group
		// starts from that selectable and then takes in the continue button's selectable.
		UIChoiceButton defaultButton = ChoiceButton("DefaultChoice", buttons);
		defaultButton.Selectable.enabled = false;
		UIChoiceButton continueButton = ChoiceButton("Continue", buttons);
		GameObject panelObject = Node("EncounterEventPanel", a_uiManager.transform);
		UIEncounterEventPanel panel = panelObject.AddComponent<UIEncounterEventPanel>();
		panelObject.AddComponent<TweenPosition>();
		Labels(panel, "m_encounterEventText", "m_instructionsText");
		// The choice button template is created without a parent, marked as a prefab and handed to
		// the panel as m_choiceButtonPrefab.
		UIChoiceButton choiceButton = ChoiceButton("ChoiceButton", null);
		Host.MarkPrefab(choiceButton.gameObject);
		Set(panel, "m_choiceButtonPrefab", choiceButton);
		Group(panelObject, defaultButton.Selectable).Selectables.Add(continueButton.Selectable);
		Set(panel, "m_defaultChoiceButton", defaultButton);
		Set(panel, "m_continueButton", continueButton);
		Set(panel, "m_choicesTransform", Node("Choices", panel.transform).transform);
		Set(panel, "m_selectedChoiceTransform", Node("Selected", panel.transform).transform);
		Set(panel, "m_chanceDisplay", Child<UIChanceDisplay>("Chances", panel.transform));
		Set(panel, "m_effectSet", Child<EffectSet>("Effects", panel.transform));
		Set(panel, "m_model", Child<Model>("Model", panel.transform));
		Set(a_uiManager, "m_encounterEventPanel", panel);

		UICardChoice cardChoice = Child<UICardChoice>("CardChoice", a_uiManager.transform);
		Set(cardChoice, "m_tween", Child<UITween>("Tween", cardChoice.transform));
		Labels(cardChoice, "m_text");
		Set(a_uiManager, "m_cardChoiceUI", cardChoice);
		Set(a_uiManager, "m_darkenStrip", Darken("DarkenStrip", a_uiManager.transform));
		foreach (ChanceType type in new[] { ChanceType.Success, ChanceType.HugeSuccess, ChanceType.Failure, ChanceType.HugeFailure })
		{
			ChanceCard card = (ChanceCard)CardPrefab<ChanceCard>(type + "Card", a_template);
			Set(card, "m_chanceType", type);
			// Each chance card goes into the CardManager field named after its type with a
			// lower-case first letter. For example, HugeSuccess goes into m_hugeSuccessCard.
			Set(a_cardManager, "m_" + char.ToLower(type.ToString()[0]) + type.ToString().Substring(1) + "Card", card);
		}
		HealthCardTemplate healthTemplate = Template<HealthCardTemplate>("HealthCardTemplate");
		UITexture art = Child<UITexture>("Art", healthTemplate.transform);
		// The art texture takes its material from a MeshRenderer added to the same object.
		art.material = art.gameObject.AddComponent<MeshRenderer>().material;
		Set(healthTemplate, "m_art", art);
		Labels(healthTemplate, "m_maxHealth");
		// The same health template serves as both the 3D and the 2D card template.
		HealthStatCard health = CardPrefab<HealthStatCard>("health_stat_card", a_template, 0);
		Set(health, "m_cardTemplatePrefab", healthTemplate);
		Set(health, "m_cardTemplate2DPrefab", healthTemplate);
		// The stat hand's cards are gold, food and health, in that order, each worth 0.
		Set(a_deckManager.PlayerStatHand, "m_statCards", new StatCard[] { CardPrefab<GoldStatCard>("gold_stat_card", a_template, 0), CardPrefab<FoodStatCard>("food_stat_card", a_template, 0), health });
		FloatingTextManager floatingTextManager = Root<FloatingTextManager>("FloatingTextManager");
		FloatingText floatingText = Prefab<FloatingText>("FloatingText");
		floatingText.gameObject.AddComponent<UILabel>();
		Set(floatingTextManager, "m_floatingTextPrefab", floatingText);
		List<FloatingText.Configuration> configurations = new List<FloatingText.Configuration>();
		// Adds one configuration for each FloatingText.Category value: white, with Duration 1 and
		// Scale 1.
		foreach (FloatingText.Category category in System.Enum.GetValues(typeof(FloatingText.Category)))
		{
			configurations.Add(new FloatingText.Configuration { Category = category, Color = Color.white, Duration = 1f, Scale = 1f });
		}
		Set(floatingTextManager, "m_floatingTextConfig", configurations.ToArray());
		CardChoiceContainer choiceContainer = a_deckManager.CardChoiceContainer;
		// The shuffle layout reuses the container's own layout prefab.
		Set(choiceContainer, "m_shuffleLayoutPrefab", choiceContainer.LayoutPrefab);
		SelectableCards(choiceContainer, null);
	}

	/// <summary>
	/// Builds a button with a selectable item, choice and letter labels, and left and right arrow
	/// sprites.
	/// </summary>
	private static UIChoiceButton ChoiceButton(string a_name, Transform a_parent)
	{
		GameObject gameObject = Node(a_name, a_parent);
		UIChoiceButton button = gameObject.AddComponent<UIChoiceButton>();
		Set(button, "m_selectable", gameObject.AddComponent<UISelectableItem>());
		Labels(button, "m_choiceText", "m_letterText");
		Set(button, "m_leftArrow", Child<UISprite>("Left", button.transform));
		Set(button, "m_rightArrow", Child<UISprite>("Right", button.transform));
		return button;
	}
}
