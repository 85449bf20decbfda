using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Domain.Model.Data;
using UnityEngine;
using Xunit;
using static TestGame;

public class DeckBuilderTests
{
	[Fact]
	public void DecksAreAutoFilledUpToTheLevelLimitAndPinnedCardsJoinBeyondIt()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "deckbuilder_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			PlayerDeckData deckData = Player.Instance.PlayerDeckData;
			int limit = Player.Instance.LevelInfo.EncounterCardCount;
			Assert.True(Player.Instance.CardSet.Cards.Count > limit);
			Assert.Equal(limit, deckData.EncounterDeckData.Count);
			Assert.Equal(0, deckData.EncounterDeckDiscrepency);

			CardSet cardSet = UIManager.Instance.DeckBuilder.GetComponentInChildren<CardSet>();
			Card left = cardSet.Cards.Single();
			Assert.DoesNotContain(deckData.EncounterDeckData, d => d.InstanceId == left.CardData.InstanceId);
			Player.Instance.CardSet.Cards.First(c => c.CardData.InstanceId == left.CardData.InstanceId).CardData.Pinned = true;
			UIManager.Instance.DeckBuilder.InitPlayerDecks();
			Assert.Equal(-1, deckData.EncounterDeckDiscrepency);
			Assert.Contains(deckData.EncounterDeckData, d => d.InstanceId == left.CardData.InstanceId);

			Host.RunFrames(1);
			cardSet = UIManager.Instance.DeckBuilder.GetComponentInChildren<CardSet>();
			Assert.Empty(cardSet.Cards);
			deckData.RemoveFromDeckData(deckData.EncounterDeckData[0], deckData.EncounterDeckData, cardSet);
			Assert.Equal(0, deckData.EncounterDeckDiscrepency);
			Assert.Single(cardSet.Cards);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}

	static UISelectableItem Item(string a_name, Transform a_parent)
	{
		GameObject gameObject = new GameObject(a_name);
		gameObject.transform.parent = a_parent;
		UISelectableItem item = gameObject.AddComponent<UISelectableItem>();
		item.SelectionCategory = UISelection.Category.Dialogue;
		return item;
	}

	/// <summary>
	/// One of MenuManager's dialogue prefabs with the plainest parts.
	/// </summary>
	static void AddDialogue(string a_field, params string[] a_options)
	{
		GameObject root = new GameObject(a_field);
		root.SetActive(false);
		Dialogue dialogue = root.AddComponent<Dialogue>();
		Set(dialogue, "m_priority", MenuManager.StackPriority.Dialogue);
		Set(dialogue, "m_externalTransitions", new Transition[0]);
		Set(dialogue, "m_externalSetAutoTransitions", new Transition[0]);
		GameObject body = new GameObject("Body");
		body.transform.parent = root.transform;
		Set(dialogue, "m_body", body.AddComponent<UILabel>());
		UISelectableGroup group = root.AddComponent<UISelectableGroup>();
		group.SelectionCategory = UISelection.Category.Dialogue;
		foreach (string option in a_options)
		{
			UISelectableItem item = Item(option, root.transform);
			group.Selectables.Add(item);
			Set(dialogue, "m_option" + option, item);
		}
		group.InitialSelection = group.Selectables[0];
		Host.MarkPrefab(root);
		root.SetActive(true);
		Set(MenuManager.Instance, a_field, dialogue);
	}

	static Dialogue OpenDialogue()
	{
		return (Dialogue)MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Dialogue);
	}

	[Fact]
	public void AnOverfullEncounterDeckCannotBeLeftAndOnceAtTheLimitLeavingSavesItAndOpensTheCabinet()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "deckbuilder_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			StringWriter errors = CaptureErrors();
			AddDialogue("m_defaultOneButtonDialogue", "OK");
			AddDialogue("m_defaultTwoButtonDialogue", "OK", "Cancel");
			UIDeckBuilder deckBuilder = UIManager.Instance.DeckBuilder;
			UISelectableGroup modeGroup = deckBuilder.Modes[0].Container.Selectable.Group;
			Game.Instance.SetActiveGameState<GameState_DeckBuilder>();
			Assert.True(RunUntil(() => UISelectionManager.Instance.LockedGroup == modeGroup), errors.ToString());

			DeckBuilderMode encounters = deckBuilder.Modes.OfType<EncounterDeckBuilderMode>().Single();
			encounters.Container.Selectable.OnClick();
			Assert.True(RunUntil(() => UISelectionManager.Instance.SelectableGroup == deckBuilder.DeckBrowser.SelectableGroup && deckBuilder.DeckBrowser.Cards.Concat(deckBuilder.CardSetBrowser.Cards).All(c => c.Selectable.IsSelectable)), errors.ToString());
			Assert.Equal(encounters.CardLimit, deckBuilder.DeckBrowser.Cards.Count);
			Card added = deckBuilder.CardSetBrowser.Cards.Single();
			Card removed = deckBuilder.DeckBrowser.Cards[0];
			added.Selectable.OnClick();
			Assert.True(RunUntil(() => added.Container == deckBuilder.DeckBrowser && removed.Selectable.IsSelectable), errors.ToString());
			Assert.Equal(encounters.CardLimit + 1, encounters.CardCount);

			added.Selectable.OnKey(KeyCode.Escape);
			Assert.True(RunUntil(() => UISelectionManager.Instance.LockedGroup == modeGroup), errors.ToString());
			encounters.Container.Selectable.OnKey(KeyCode.Escape);
			Assert.True(RunUntil(() => OpenDialogue() != null), errors.ToString());
			Assert.Equal("DECK_BUILDER_TOO_MANY_ENCOUNTER_BODY", OpenDialogue().GetComponentInChildren<UILabel>().text);
			OpenDialogue().GetComponent<UISelectableGroup>().InitialSelection.OnClick();
			Assert.True(RunUntil(() => OpenDialogue() == null && UISelectionManager.Instance.LockedGroup == modeGroup), errors.ToString());
			Assert.IsType<GameState_DeckBuilder>(Game.Instance.ActiveGameState);

			encounters.Container.Selectable.OnClick();
			Assert.True(RunUntil(() => UISelectionManager.Instance.SelectableGroup == deckBuilder.DeckBrowser.SelectableGroup && removed.Selectable.IsSelectable), errors.ToString());
			removed.Selectable.OnClick();
			Assert.True(RunUntil(() => removed.Container == deckBuilder.CardSetBrowser && removed.Selectable.IsSelectable), errors.ToString());
			Assert.Equal(encounters.CardLimit, encounters.CardCount);
			removed.Selectable.OnKey(KeyCode.Escape);
			Assert.True(RunUntil(() => UISelectionManager.Instance.LockedGroup == modeGroup), errors.ToString());
			encounters.Container.Selectable.OnKey(KeyCode.Escape);
			Assert.True(RunUntil(() => OpenDialogue() != null), errors.ToString());
			Assert.Equal("DECK_BUILDER_EXIT_CONFIRM", OpenDialogue().GetComponentInChildren<UILabel>().text);
			OpenDialogue().GetComponent<UISelectableGroup>().InitialSelection.OnClick();
			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Cabinet), errors.ToString());

			ProfileData saved = ProfileUtils.LoadPlayerProfile();
			Assert.Contains(saved.EncounterDeckCardData, d => d.InstanceId == added.CardData.InstanceId);
			Assert.DoesNotContain(saved.EncounterDeckCardData, d => d.InstanceId == removed.CardData.InstanceId);
			Assert.DoesNotContain("Exception", errors.ToString());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
