/*
 * Plays encounter choices through the event panel. A plain choice applies its results and closes
 * the encounter. A face-down chance card applies the branch its type selects. A choice whose
 * hidden condition fails is left out of the clickable buttons. The third test builds its encounter
 * from new GameObjects and hands it to an encounter card.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class EncounterTests
{
	[Fact]
	public void PickingAChoiceAppliesItsResultsWinsTheBetAndEndsTheEncounter()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "encounter_" + Guid.NewGuid().ToString("N"));
		try
		{
			PlayToEncounter(dataPath);
			StringWriter errors = CaptureErrors();
			UIEncounterEventPanel panel = UIManager.Instance.EncounterEventPanel;
			EncounterCard card = (EncounterCard)DeckManager.Instance.EncounterContainer.TopCard;
			// Get reads the label through the panel's m_encounterEventText field.
			Assert.Equal("ENCOUNTER_CROSSROADS", Get<UILabel>(panel, "m_encounterEventText").text);

			Click("Forage");
			Assert.Equal("Forage done", Get<UILabel>(panel, "m_encounterEventText").text);
			Click("Continue");

			Assert.Null(Encounter.Instance);
			Assert.True(card.Complete);
			// Gold, food and health are compared as one array, so a failure shows all three
			// values; health is cast to int first.
			Assert.Equal(new[] { 3, 5 - 1, 9 }, new[] { Player.Instance.Gold, Player.Instance.Food, (int)Player.Instance.Health });
			Assert.Equal(new[] { "crossroads_token" }, Player.Instance.Tokens.Select(t => t.Id));
			Assert.IsType<GameState_Map>(Game.Instance.ActiveGameState);
			Assert.DoesNotContain("Exception", errors.ToString());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}

	[Fact]
	public void PickingAFaceDownChanceCardAppliesThatCardsResultBranch()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "chance_" + Guid.NewGuid().ToString("N"));
		try
		{
			PlayToEncounter(dataPath);
			StringWriter errors = CaptureErrors();
			CardChoiceContainer choiceContainer = DeckManager.Instance.CardChoiceContainer;

			Click("Gamble");
			Assert.Equal(3, choiceContainer.Cards.Count);
			// All three chance cards are dealt flipped face down, so the pick is made blind.
			Assert.All(choiceContainer.Cards, c => Assert.True(c.Flipped));
			ChanceCard picked = (ChanceCard)choiceContainer.Cards[0];
			Click(picked.name);
			// The outcome follows the picked card's ChanceType, so the test holds for either deal:
			// success gives 10 gold and 2 food, otherwise 0 gold and 1 food.
			bool success = picked.ChanceType == ChanceType.Success;
			Assert.Equal(success ? "Gamble done" : "Gamble lost", Get<UILabel>(UIManager.Instance.EncounterEventPanel, "m_encounterEventText").text);
			Click("Continue");

			Assert.Null(Encounter.Instance);
			Assert.Equal(success ? new[] { 10, 2 } : new[] { 0, 1 }, new[] { Player.Instance.Gold, Player.Instance.Food });
			// The unpicked chance cards are cleared once the encounter ends.
			Assert.Empty(choiceContainer.Cards);
			Assert.DoesNotContain("Exception", errors.ToString());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}

	[Fact]
	public void AChoiceFailingAHiddenConditionIsNotOffered()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "hidden_" + Guid.NewGuid().ToString("N"));
		try
		{
			PlayToMap(dataPath);
			Encounter encounter = new GameObject("rich_encounter").AddComponent<Encounter>();
			encounter.Id = encounter.name;
			EncounterEvent start = Child<EncounterEvent>("Start", encounter);
			encounter.StartingEvent = start;
			foreach (string text in new[] { "Bribe", "Leave" })
			{
				Choice choice = Child<Choice>(text, start);
				choice.ChoiceText = text;
				start.Choices.Add(choice);
			}
			StatChoiceCondition rich = Child<StatChoiceCondition>("Rich", start);
			rich.PlayerResource = StatChoiceCondition.PlayerResourceEnum.Gold;
			// Set writes the comparison through its field name, m_comparison.
			Set(rich, "m_comparison", StatChoiceCondition.ComparisonEnum.GreaterThan);
			// Bribe needs more than 100 gold, which the player here does not have, so its
			// condition fails.
			rich.Variable1 = new Player.Variable { value = 100f };
			rich.Variable2 = new Player.Variable();
			// With Hide set, a failing choice is not offered at all, so only Leave remains
			// clickable.
			rich.Hide = true;
			start.Choices[0].Conditions.Add(rich);
			Host.MarkPrefab(encounter.gameObject);
			EncounterCard card = (EncounterCard)CardManager.Instance.BuildCard(CardManager.Instance.GetCardById("encounter_card_1"), DeckManager.Instance.EncounterContainer);
			card.EncounterPrefab = encounter;

			card.Activate();
			// Settle lets the activation finish before the buttons are read.
			Program.Settle();

			// Keeps only the clickable items that are choice buttons holding a choice, then reads
			// their choice text.
			Assert.Equal(new[] { "Leave" }, Program.Clickable().Select(i => i.GetComponent<UIChoiceButton>()).Where(b => b != null && b.Choice != null).Select(b => b.Choice.ChoiceText));
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
