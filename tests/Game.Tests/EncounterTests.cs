using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Domain.Model.Data;
using UnityEngine;
using Xunit;
using static TestGame;

public class EncounterTests
{
	/// <summary>
	/// Boots a profile holding a saved run and resumes it, so the map is up and the run goes on.
	/// </summary>
	static void BootToMap(string a_dataPath)
	{
		TestGame.BootToMap(a_dataPath, 3);

		new GameObject("Voice").AddComponent<Voice>();
		GameObject table = new GameObject("CardTable");
		table.SetActive(false);
		Model model = table.AddComponent<Model>();
		Set(model, "m_accessories", new Model.Accessory[0]);
		Animation animation = table.AddComponent<Animation>();
		foreach (string name in Enum.GetNames(typeof(CardTable.Animation)).Concat(new[] { "Idle" }))
		{
			AnimationState clipState = animation[name];
		}
		model.m_animator = table.AddComponent<CardTable_GameController>();
		model.m_animator.libraryAsset = SageLibraries.Build("CardTableAnimStateMachine", Enum.GetNames(typeof(CardTable.Animation)));
		table.AddComponent<AnimatorEvents>();
		table.AddComponent<CardTable>();
		table.SetActive(true);
		WirePanel(UIManager.Instance.EncounterEventPanel);
	}

	static UIChoiceButton ChoiceButton(string a_name, Transform a_parent)
	{
		GameObject gameObject = new GameObject(a_name);
		gameObject.SetActive(false);
		UISelectableItem selectable = gameObject.AddComponent<UISelectableItem>();
		UIChoiceButton button = gameObject.AddComponent<UIChoiceButton>();
		Set(button, "m_choiceText", Child<UILabel>("Text", button.transform));
		Set(button, "m_letterText", Child<UILabel>("Letter", button.transform));
		Set(button, "m_selectable", selectable);
		Set(button, "m_leftArrow", Child<UISprite>("Left", button.transform));
		Set(button, "m_rightArrow", Child<UISprite>("Right", button.transform));
		button.gameObject.SetActive(true);
		button.transform.parent = a_parent;
		return button;
	}

	static void WirePanel(UIEncounterEventPanel a_panel)
	{
		Transform panel = a_panel.transform;
		a_panel.gameObject.AddComponent<TweenPosition>();
		a_panel.gameObject.AddComponent<UISelectableGroup>();
		Set(a_panel, "m_encounterEventText", Child<UILabel>("EventText", panel));
		Set(a_panel, "m_instructionsText", Child<UILabel>("Instructions", panel));
		UIChoiceButton prefab = ChoiceButton("ChoiceButton", null);
		Host.MarkPrefab(prefab.gameObject);
		Set(a_panel, "m_choiceButtonPrefab", prefab);
		Set(a_panel, "m_defaultChoiceButton", ChoiceButton("DefaultChoice", panel));
		Set(a_panel, "m_continueButton", ChoiceButton("Continue", panel));
		Set(a_panel, "m_choicesTransform", new GameObject("Choices").transform);
		Set(a_panel, "m_selectedChoiceTransform", new GameObject("Selected").transform);
		Get<Transform>(a_panel, "m_choicesTransform").parent = panel;
		Get<Transform>(a_panel, "m_selectedChoiceTransform").parent = panel;
		Set(a_panel, "m_chanceDisplay", Child<UIChanceDisplay>("Chances", panel));
		Set(a_panel, "m_effectSet", Child<EffectSet>("Effects", panel));
		Model model = Child<Model>("Model", panel);
		Set(model, "m_accessories", new Model.Accessory[0]);
		Set(a_panel, "m_model", model);
		a_panel.gameObject.SetActive(true);
	}

	/// <summary>
	/// What a chance draw uses beyond the panel: the card-choice caption, the darken, the chance
	/// card prefabs and the choice container's shuffle layout.
	/// </summary>
	static void WireCardChoice()
	{
		Transform ui = UIManager.Instance.transform;
		UICardChoice cardChoice = Child<UICardChoice>("CardChoice", ui);
		Set(cardChoice, "m_tween", Child<UITween>("Tween", cardChoice.transform));
		Set(cardChoice, "m_text", Child<UILabel>("Text", cardChoice.transform));
		Set(UIManager.Instance, "m_cardChoiceUI", cardChoice);
		UIDarken darken = Child<UIDarken>("Darken", ui);
		FadeUITexture fade = Child<FadeUITexture>("Fade", darken.transform);
		Set(fade, "m_texture", fade.gameObject.AddComponent<UITexture>());
		Set(darken, "m_fade", fade);
		Set(UIManager.Instance, "m_darken", darken);

		Card model = CardManager.Instance.GetCardById("encounter_card_1");
		foreach (ChanceType type in new[] { ChanceType.Success, ChanceType.HugeSuccess, ChanceType.Failure, ChanceType.HugeFailure })
		{
			GameObject gameObject = new GameObject(type + "Card");
			gameObject.AddComponent<MotionController>();
			ChanceCard card = gameObject.AddComponent<ChanceCard>();
			Set(card, "m_chanceType", type);
			Set(card, "m_cardData", new CardData(type + "Card"));
			Set(card, "m_title", type.ToString());
			Set(card, "m_cardTemplatePrefab", Get<CardTemplate>(model, "m_cardTemplatePrefab"));
			Set(card, "m_cardTemplate2DPrefab", Get<CardTemplate>(model, "m_cardTemplate2DPrefab"));
			Host.MarkPrefab(gameObject);
			Set(CardManager.Instance, "m_" + char.ToLower(type.ToString()[0]) + type.ToString().Substring(1) + "Card", card);
		}
		CardChoiceContainer choiceContainer = DeckManager.Instance.CardChoiceContainer;
		Set(choiceContainer, "m_shuffleLayoutPrefab", Get<CardContainerLayout>(choiceContainer, "m_layoutPrefab"));
	}

	static Choice AddChoice(EncounterEvent a_event, string a_text, params EncounterEventResult[] a_results)
	{
		Choice choice = Child<Choice>(a_text, a_event.transform);
		choice.ChoiceText = a_text;
		choice.SuccessResult.ResultText = a_text + " done";
		choice.SuccessResult.EncounterEventResults.AddRange(a_results);
		a_event.Choices.Add(choice);
		return choice;
	}

	static PlayerStatEventResult StatResult(Transform a_parent, PlayerStatEventResult.PlayerResourceEnum a_resource, PlayerStatMetaModifier.PlayerStatEnum a_stat, float a_value)
	{
		PlayerStatEventResult result = Child<PlayerStatEventResult>(a_resource + "Result", a_parent);
		result.PlayerResource = a_resource;
		result.Operator = PlayerStatEventResult.OperatorEnum.Add;
		result.Variable1 = new Player.Variable { playerStat = a_stat };
		result.Variable2 = new Player.Variable { value = a_value };
		return result;
	}

	/// <summary>
	/// An encounter prefab with a starting event and the given choice builder; the first
	/// encounter card prefab is set to start it, and a card of it is built into the encounter
	/// container.
	/// </summary>
	static EncounterCard EncounterCardOf(Action<EncounterEvent> a_addChoices)
	{
		GameObject root = new GameObject("test_encounter");
		Encounter encounter = root.AddComponent<Encounter>();
		encounter.Id = "test_encounter";
		EncounterEvent start = Child<EncounterEvent>("Start", root.transform);
		start.Text = "A merchant waits";
		a_addChoices(start);
		encounter.StartingEvent = start;
		encounter.ChildEvents.Add(start);
		Host.MarkPrefab(root);

		EncounterCard prefab = (EncounterCard)CardManager.Instance.GetCardById("encounter_card_1");
		prefab.EncounterPrefab = encounter;
		return (EncounterCard)CardManager.Instance.BuildCard(prefab, DeckManager.Instance.EncounterContainer);
	}

	static List<UIChoiceButton> Buttons(UIEncounterEventPanel a_panel)
	{
		return Get<List<UIChoiceButton>>(a_panel, "m_choiceButtons");
	}

	static void Click(UIChoiceButton a_button)
	{
		a_button.Selectable.ClickAction(a_button.Selectable);
	}

	static void Run(string a_name, Action<string> a_test)
	{
		string dataPath = Path.Combine(Path.GetTempPath(), a_name + "_" + Guid.NewGuid().ToString("N"));
		Encounter.OnEncounterStartedHandler started = Encounter.OnEncounterStarted;
		try
		{
			a_test(dataPath);
		}
		finally
		{
			Encounter.OnEncounterStarted = started;
			EndBoot(dataPath);
		}
	}

	[Fact]
	public void PickingAChoiceAppliesItsResultsAndEndsTheEncounterAChoiceFailingAHiddenConditionIsNotOffered()
	{
		Run("encounter", dataPath =>
		{
			BootToMap(dataPath);
			StringWriter errors = CaptureErrors();
			EncounterCard card = EncounterCardOf(e =>
			{
				AddChoice(e, "Buy", StatResult(e.transform, PlayerStatEventResult.PlayerResourceEnum.Gold, PlayerStatMetaModifier.PlayerStatEnum.Gold, -2f),
					StatResult(e.transform, PlayerStatEventResult.PlayerResourceEnum.Food, PlayerStatMetaModifier.PlayerStatEnum.Food, 4f));
				StatChoiceCondition rich = Child<StatChoiceCondition>("Rich", e.transform);
				rich.PlayerResource = StatChoiceCondition.PlayerResourceEnum.Gold;
				Set(rich, "m_comparison", StatChoiceCondition.ComparisonEnum.GreaterThan);
				rich.Variable1 = new Player.Variable { value = 100f };
				rich.Variable2 = new Player.Variable();
				rich.Hide = true;
				AddChoice(e, "Bribe").Conditions.Add(rich);
				AddChoice(e, "Leave");
			});
			Encounter startedEncounter = null;
			Encounter.OnEncounterStarted = a_encounter => startedEncounter = a_encounter;
			UIEncounterEventPanel panel = UIManager.Instance.EncounterEventPanel;
			int food = Player.Instance.Food;

			card.Activate();
			Assert.True(RunUntil(() => Buttons(panel).Count > 0));

			Assert.Same(Encounter.Instance, startedEncounter);
			Assert.Equal("A merchant waits", Get<UILabel>(panel, "m_encounterEventText").text);
			Assert.Equal(new[] { "Buy", "Leave" }, Buttons(panel).Select(b => b.Choice.ChoiceText));

			Click(Buttons(panel)[0]);
			Host.RunFrames(10);
			Assert.Equal("Buy done", Get<UILabel>(panel, "m_encounterEventText").text);
			Click(Get<UIChoiceButton>(panel, "m_continueButton"));
			Assert.True(RunUntil(() => Encounter.Instance == null));
			Host.RunFrames(10);

			Assert.Equal(1, Player.Instance.Gold);
			Assert.Equal(food + 4, Player.Instance.Food);
			Assert.True(card.Complete);
			Assert.DoesNotContain("Exception", errors.ToString());
		});
	}

	[Fact]
	public void PickingAFaceDownChanceCardAppliesThatCardsResultBranch()
	{
		Run("chance", dataPath =>
		{
			BootToMap(dataPath);
			WireCardChoice();
			StringWriter errors = CaptureErrors();
			Choice gamble = null;
			EncounterCard card = EncounterCardOf(e =>
			{
				gamble = AddChoice(e, "Gamble", StatResult(e.transform, PlayerStatEventResult.PlayerResourceEnum.Gold, PlayerStatMetaModifier.PlayerStatEnum.Gold, 10f));
				gamble.SuccessResult.CardCount = 2;
				gamble.FailureResult.CardCount = 1;
				gamble.FailureResult.ResultText = "Gamble lost";
				gamble.FailureResult.EncounterEventResults.Add(StatResult(e.transform, PlayerStatEventResult.PlayerResourceEnum.Gold, PlayerStatMetaModifier.PlayerStatEnum.Gold, -1f));
			});
			UIEncounterEventPanel panel = UIManager.Instance.EncounterEventPanel;
			UIChoiceButton defaultButton = Get<UIChoiceButton>(panel, "m_defaultChoiceButton");
			CardChoiceContainer choiceContainer = DeckManager.Instance.CardChoiceContainer;

			card.Activate();
			Assert.True(RunUntil(() => defaultButton.Choice != null));
			Click(defaultButton);
			Assert.True(RunUntil(() => UISelectionManager.Instance.SelectableGroup == choiceContainer.SelectableGroup && choiceContainer.Cards.Count == 3 && choiceContainer.Cards.All(c => c.Flipped)));

			Assert.Equal(3, choiceContainer.Cards.Count);
			Assert.All(choiceContainer.Cards, c => Assert.True(c.Flipped));
			ChanceCard picked = (ChanceCard)choiceContainer.Cards[0];
			picked.Selectable.ClickAction(picked.Selectable);
			bool success = picked.ChanceType == ChanceType.Success;
			Assert.True(RunUntil(() => Get<UILabel>(panel, "m_encounterEventText").text == (success ? "Gamble done" : "Gamble lost")));
			Click(Get<UIChoiceButton>(panel, "m_continueButton"));
			Assert.True(RunUntil(() => Encounter.Instance == null));

			Assert.Equal(picked.ChanceType, gamble.ChanceType);
			Assert.Equal(success ? 13 : 2, Player.Instance.Gold);
			Assert.Empty(choiceContainer.Cards);
			Assert.DoesNotContain("Exception", errors.ToString());
		});
	}

	[Fact]
	public void ActivatingALootCardAddsItsGoldAndAGoldModifierAppliesThroughTheAdjustedEvent()
	{
		Run("loot", dataPath =>
		{
			BootToMap(dataPath);
			StringWriter errors = CaptureErrors();
			Card model = CardManager.Instance.GetCardById("encounter_card_1");
			GameObject gameObject = new GameObject("gold_loot");
			gameObject.AddComponent<MotionController>();
			FortuneCard prefab = gameObject.AddComponent<FortuneCard>();
			Set(prefab, "m_cardData", new CardData("gold_loot"));
			Set(prefab, "m_title", "gold_loot");
			Set(prefab, "m_cardTemplatePrefab", Get<CardTemplate>(model, "m_cardTemplatePrefab"));
			Set(prefab, "m_cardTemplate2DPrefab", Get<CardTemplate>(model, "m_cardTemplate2DPrefab"));
			prefab.EventResults = new List<EncounterEventResult> { StatResult(gameObject.transform, PlayerStatEventResult.PlayerResourceEnum.Gold, PlayerStatMetaModifier.PlayerStatEnum.Gold, 5f) };
			Host.MarkPrefab(gameObject);
			GoldMetaModifier blessing = new GameObject("Blessing").AddComponent<GoldMetaModifier>();
			Set(blessing, "m_multiplier", 2f);

			FortuneCard loot = (FortuneCard)CardManager.Instance.BuildCard(prefab, DeckManager.Instance.EncounterContainer);
			loot.Activate();
			Host.RunFrames(10);
			Assert.Equal(8, Player.Instance.Gold);
			Assert.Same(DeckManager.Instance.GetDiscardDeck(loot), loot.Container);

			blessing.Apply();
			loot.Activate();
			Host.RunFrames(10);
			Assert.Equal(18, Player.Instance.Gold);

			blessing.Revert();
			Player.Instance.Gold += 1;
			Assert.Equal(19, Player.Instance.Gold);
			Assert.DoesNotContain("Exception", errors.ToString());
		});
	}
}
