using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Domain.Model.Data;
using UnityEngine;
using Xunit;
using static TestGame;

public class RunEndTests
{
	static T Inactive<T>(string a_name) where T : Component
	{
		GameObject gameObject = new GameObject(a_name);
		gameObject.SetActive(false);
		return gameObject.AddComponent<T>();
	}

	/// <summary>
	/// The post-game's table and panels, which the scene lacks: the card table, the darken
	/// overlay, the death panel and the input screen.
	/// </summary>
	static void SetUpPost()
	{
		Model tableModel = Inactive<Model>("CardTable");
		Animation animation = tableModel.gameObject.AddComponent<Animation>();
		foreach (string name in Enum.GetNames(typeof(CardTable.Animation)).Concat(new[] { "Idle" }))
		{
			AnimationState clipState = animation[name];
		}
		tableModel.m_animator = tableModel.gameObject.AddComponent<CardTable_GameController>();
		tableModel.m_animator.libraryAsset = SageLibraries.Build("CardTableAnimStateMachine", Enum.GetNames(typeof(CardTable.Animation)));
		tableModel.gameObject.AddComponent<AnimatorEvents>();
		CardTable table = tableModel.gameObject.AddComponent<CardTable>();
		TokenFloater floater = Child<TokenFloater>("TokenFloater", table);
		Set(floater, "m_torus", floater.gameObject.AddComponent<Torus>());
		Set(floater, "m_focusTransform", floater.transform);
		Set(floater, "m_selectableGroup", floater.gameObject.AddComponent<UISelectableGroup>());
		Set(table, "m_tokenFloater", floater);
		tableModel.gameObject.SetActive(true);

		UIDarken darken = Inactive<UIDarken>("Darken");
		FadeUITexture fade = darken.gameObject.AddComponent<FadeUITexture>();
		Set(fade, "m_texture", darken.gameObject.AddComponent<UITexture>());
		Set(darken, "m_fade", fade);
		darken.gameObject.SetActive(true);

		UIDeathPanel deathPanel = Inactive<UIDeathPanel>("DeathPanel");
		UISelectableItem click = Child<UISelectableItem>("Click", deathPanel);
		UISelectableGroup group = deathPanel.gameObject.AddComponent<UISelectableGroup>();
		group.InitialSelection = click;
		group.Selectables.Add(click);
		CardContainer container = Inactive<CardContainer>("DeathCard");
		container.transform.parent = deathPanel.transform;
		Set(container, "m_layoutPrefab", DeckManager.Instance.OffscreenContainer.LayoutPrefab);
		container.gameObject.SetActive(true);
		Set(deathPanel, "m_foodString", "DEATH_FOOD");
		Set(deathPanel, "m_tween", Child<UITween>("Tween", deathPanel));
		Set(deathPanel, "m_selectableGroup", group);
		Set(deathPanel, "m_selectable", click);
		Set(deathPanel, "m_contextText", Child<UILabel>("Context", deathPanel));
		Set(deathPanel, "m_cardContainer", container);
		Set(deathPanel, "m_deathCardPrefab", StartRunTests.CardPrefab<DeathCard>("death_card"));
		deathPanel.gameObject.SetActive(true);

		InputScreen inputScreen = Inactive<InputScreen>("InputScreen");
		UISelectableItem proceed = Child<UISelectableItem>("Continue", inputScreen);
		UISelectableGroup inputGroup = inputScreen.gameObject.AddComponent<UISelectableGroup>();
		inputGroup.InitialSelection = proceed;
		inputGroup.Selectables.Add(proceed);
		Set(inputScreen, "m_selectable", proceed);

		Set(UIManager.Instance, "m_inputScreen", inputScreen);
		Set(UIManager.Instance, "m_darken", darken);
		Set(UIManager.Instance, "m_deathPanel", deathPanel);
	}

	[Fact]
	public void StarvingToDeathEndsTheRunClearsTheSaveAndTheDeathPanelLeadsBackToInit()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "runend_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			StringWriter errors = CaptureErrors();
			SetUpPost();
			StartRunTests.StartRun(1);
			MapLayoutSlot below = Map.Instance.MapLayout.GetSlot(new Vector2(0f, 1f));
			((EncounterCard)below.TopCard).Complete = true;
			Player.Instance.Health = 1f;

			below.Selectable.OnClick();
			UIDeathPanel deathPanel = UIManager.Instance.DeathPanel;
			UILabel context = (UILabel)typeof(UIDeathPanel).GetField("m_contextText", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(deathPanel);
			Assert.True(RunUntil(() => context.text == "DEATH_FOOD"));

			Assert.IsType<GameState_Post>(Game.Instance.ActiveGameState);
			Assert.Equal(PlayerDeathType.Starvation, Player.Instance.DeathType);
			Assert.False(DungeonManager.Instance.Dungeon);
			Assert.Null(Map.Instance.MapLayout);
			Assert.Null(ProfileUtils.LoadPlayerProfile().SaveData);

			deathPanel.Selectable.OnClick();
			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Init));
			Assert.DoesNotContain("Exception", errors.ToString());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}

	[Fact]
	public void ClimbingPastTheLastLevelWinsActivatesTheTokensAndTheInputScreenLeadsBackToInit()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "runwin_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			StringWriter errors = CaptureErrors();
			SetUpPost();
			StartRunTests.StartRun(2);
			MapLayout first = Map.Instance.MapLayout;
			string firstName = first.name;
			Card entrance = first.Entry.TopCard;

			SaveData saved = ProfileManager.Instance.Profile.SaveData;
			DungeonManager.Instance.Dungeon.NextLevel();
			Assert.True(RunUntil(() => ProfileManager.Instance.Profile.SaveData != saved));
			MapLayout second = Map.Instance.MapLayout;
			Assert.False(first);
			Assert.NotEqual(firstName, second.name);
			Assert.Same(entrance, second.Entry.TopCard);
			Assert.Same(second.Entry, Map.Instance.PlayerCounter.CurrentSlot);
			Assert.Equal("boss_card", second.GetSlot(new Vector2(1f, 0f)).TopCard.CardData.Id);

			GameObject tokenObject = new GameObject("Token");
			tokenObject.AddComponent<UISelectableItem>();
			Token token = tokenObject.AddComponent<Token>();
			Set(token, "m_id", "token");
			Set(token, "m_effectSet", tokenObject.AddComponent<EffectSet>());
			Player.Instance.CollectToken(token);
			DungeonManager.Instance.Dungeon.NextLevel();
			UISelectableGroup tokenGroup = CardTable.Instance.GetComponentInChildren<TokenFloater>().SelectableGroup;
			Assert.True(RunUntil(() => UISelectionManager.Instance.SelectableGroup == tokenGroup));
			Assert.IsType<GameState_Post>(Game.Instance.ActiveGameState);
			Assert.False(DungeonManager.Instance.Dungeon);

			token.Selectable.ClickAction(token.Selectable);
			InputScreen inputScreen = UIManager.Instance.InputScreen;
			Assert.True(RunUntil(() => inputScreen.gameObject.activeSelf));
			Assert.Contains("token", ProfileManager.Instance.Profile.Tokens);
			ProfileData stored = ProfileUtils.LoadPlayerProfile();
			Assert.Null(stored.SaveData);
			Assert.Contains("token", stored.Tokens);

			inputScreen.GetComponent<UISelectableGroup>().InitialSelection.OnClick();
			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Init));
			Assert.True(!errors.ToString().Contains("Exception"), errors.ToString());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
