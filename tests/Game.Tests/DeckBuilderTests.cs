/*
 * Checks deck building in two ways. The first test works on PlayerDeckData directly: encounter
 * decks are filled up to the level's limit, and pinning a card that was left out forces it in
 * beyond the limit. The second test drives the deck builder UI from the cabinet, through equipment
 * bookmarks and the encounter mode. Leaving with more encounter cards than the limit is refused,
 * and leaving at the limit saves the deck and opens the cabinet.
 */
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
			// The card set must be larger than the limit so that at least one encounter card is
			// left out, which the rest of the test relies on.
			Assert.True(Player.Instance.CardSet.Cards.Count > limit);
			Assert.Equal(limit, deckData.EncounterDeckData.Count);
			// The discrepancy reads limit minus deck count. It is 0 at the limit, and -1 once the
			// pinned card makes the deck one larger.
			Assert.Equal(0, deckData.EncounterDeckDiscrepency);

			CardSet cardSet = UIManager.Instance.DeckBuilder.GetComponentInChildren<CardSet>();
			// Single also asserts that exactly one encounter card was left outside the deck.
			Card left = cardSet.Cards.OfType<EncounterCard>().Single();
			Assert.DoesNotContain(deckData.EncounterDeckData, d => d.InstanceId == left.CardData.InstanceId);
			// The card is pinned through the player's card set, matched by instance id. The decks
			// are then rebuilt so the pin takes effect.
			Player.Instance.CardSet.Cards.First(c => c.CardData.InstanceId == left.CardData.InstanceId).CardData.Pinned = true;
			UIManager.Instance.DeckBuilder.InitPlayerDecks();
			Assert.Equal(-1, deckData.EncounterDeckDiscrepency);
			Assert.Contains(deckData.EncounterDeckData, d => d.InstanceId == left.CardData.InstanceId);

			// After one frame, the card set is looked up again and no longer holds the pinned
			// card.
			Host.RunFrames(1);
			cardSet = UIManager.Instance.DeckBuilder.GetComponentInChildren<CardSet>();
			Assert.Empty(cardSet.Cards.OfType<EncounterCard>());
			// Passing the card set as the target puts the removed card back there, which brings
			// the deck down to the limit.
			deckData.RemoveFromDeckData(deckData.EncounterDeckData[0], deckData.EncounterDeckData, cardSet);
			Assert.Equal(0, deckData.EncounterDeckDiscrepency);
			Assert.Single(cardSet.Cards.OfType<EncounterCard>());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}

	/// <summary>
	/// The cast is to Dialogue, so a different menu type at this priority would throw an
	/// InvalidCastException. A null menu passes through as "no dialogue open".
	/// </summary>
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
			// Starts from the state that CabinetTests.ConfirmCourtCard leaves, where AlterDeck can
			// be clicked.
			CabinetTests.ConfirmCourtCard(dataPath);
			StringWriter errors = CaptureErrors();
			Click("AlterDeck");
			Click("ClickToContinue");
			UIDeckBuilder deckBuilder = UIManager.Instance.DeckBuilder;
			UISelectableGroup modeGroup = deckBuilder.Modes[0].Container.Selectable.Group;
			// Until a mode is picked, selection is locked to the group holding the modes.
			Assert.Same(modeGroup, UISelectionManager.Instance.LockedGroup);

			DeckBuilderMode equipment = deckBuilder.Modes.OfType<EquipmentDeckBuilderMode>().Single();
			Click(equipment.Container.Selectable);
			Card shield = deckBuilder.CardSetBrowser.Cards.Single();
			Key("RightArrow");
			Click(shield.Selectable);
			Hover(deckBuilder.DeckBrowser.Cards[0].Selectable);
			// PageDown and PageUp move the deck browser's bookmark by one. The selection stays on
			// the shield, then moves to the first deck card, and the a button stays clickable
			// throughout.
			Key("PageDown");
			Assert.Equal(1, deckBuilder.DeckBrowser.BookmarkIndex);
			Assert.Same(shield.gameObject, UICamera.selectedObject);
			Assert.Contains(Program.Clickable(), a_item => a_item.name == "aButton");
			Key("PageUp");
			Assert.Equal(0, deckBuilder.DeckBrowser.BookmarkIndex);
			Assert.Same(deckBuilder.DeckBrowser.Cards[0].gameObject, UICamera.selectedObject);
			Assert.Contains(Program.Clickable(), a_item => a_item.name == "aButton");
			Click(shield.Selectable);
			Hover(deckBuilder.DeckBrowser.Cards[0].Selectable);
			Click("bButton");

			DeckBuilderMode encounters = deckBuilder.Modes.OfType<EncounterDeckBuilderMode>().Single();
			Click(encounters.Container.Selectable);
			// Get reads each bar's label through its m_label field. At least one category must
			// show a nonzero count once the encounter mode opens.
			Assert.Contains(deckBuilder.GetComponentInChildren<EvaluationPanel>().GetComponentsInChildren<EvaluationCategoryBar>(), a_bar => Get<UILabel>(a_bar, "m_label").text != "0");
			Assert.Equal(encounters.CardLimit, deckBuilder.DeckBrowser.Cards.Count);
			Card added = deckBuilder.CardSetBrowser.Cards.Single();
			Card removed = deckBuilder.DeckBrowser.Cards[0];
			Key("RightArrow");
			Click(added.Selectable);
			Assert.Same(deckBuilder.DeckBrowser, added.Container);
			// Adding the set's only spare card leaves the deck one over the limit; for example, a
			// limit of 10 gives 11.
			Assert.Equal(encounters.CardLimit + 1, encounters.CardCount);

			Hover(added.Selectable);
			// The first b press returns to the mode group. The second tries to leave the builder
			// and is refused with the too-many dialogue.
			Click("bButton");
			Assert.Same(modeGroup, UISelectionManager.Instance.LockedGroup);
			Click("bButton");
			Assert.Equal("DECK_BUILDER_TOO_MANY_ENCOUNTER_BODY", OpenDialogue().GetComponentInChildren<UILabel>().text);
			Click("OK");
			Assert.Null(OpenDialogue());
			Assert.IsType<GameState_DeckBuilder>(Game.Instance.ActiveGameState);

			Click(encounters.Container.Selectable);
			Click(removed.Selectable);
			Assert.Same(deckBuilder.CardSetBrowser, removed.Container);
			Assert.Equal(encounters.CardLimit, encounters.CardCount);
			Hover(deckBuilder.DeckBrowser.Cards[0].Selectable);
			Click("bButton");
			Click("bButton");
			// Once the deck is back at the limit, the same two b presses lead to the exit
			// confirmation instead.
			Assert.Equal("DECK_BUILDER_EXIT_CONFIRM", OpenDialogue().GetComponentInChildren<UILabel>().text);
			Click("OK");
			Assert.IsType<GameState_Cabinet>(Game.Instance.ActiveGameState);

			// The profile on disk must show the swap: the added card is in the encounter deck and
			// the removed one is not.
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
