/*
 * Tests the card choice: from a set of drawn cards, the picked one is kept (or, in the trick
 * variant, discarded) and the rest are moved on. A pick takes two clicks, the first zooming the
 * card and the second confirming it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class ChooseCardTests
{
	[Fact]
	public void PickingOneOfTheDrawnCardsKeepsItAndDiscardsTheRest()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "choosecard_" + Guid.NewGuid().ToString("N"));
		try
		{
			PlayToEncounter(dataPath);
			Click("Search");
			Click("Continue");
			DeckManager deckManager = DeckManager.Instance;
			CardChoiceContainer choice = deckManager.CardChoiceContainer;
			// Searching draws three cards into the choice.
			Assert.Equal(3, choice.Cards.Count);
			Assert.Equal("MENU_CHOOSE_CARD_TO_KEEP", Get<UILabel>(UIManager.Instance.CardChoiceUI, "m_text").text);
			Card[] others = choice.Cards.Where(a_card => a_card.CardData.Id != "mace_card").ToArray();

			Click("mace_card");
			Click("mace_card");
			Assert.Equal("mace_card", deckManager.PlayerEquipmentHand.Cards.Single().CardData.Id);
			Assert.Empty(choice.Cards);
			Assert.All(others, a_card => Assert.Same(deckManager.GetDiscardDeck(a_card), a_card.Container));
		}
		finally
		{
			EndBoot(dataPath);
		}
	}

	[Fact]
	public void TheTrickVariantDiscardsThePickedMonsterAndBringsTheRestIntoTheEncounter()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "choosetrick_" + Guid.NewGuid().ToString("N"));
		try
		{
			PlayToMap(dataPath);
			DeckManager deckManager = DeckManager.Instance;
			for (int i = 0; i < 3; ++i)
			{
				// Three monster cards are put into the monster deck, so the trick has three
				// monsters to draw.
				CardManager.Instance.BuildCard(CardManager.Instance.GetCardById("monster_card"), deckManager.MonsterDeck);
			}
			ChooseCardTrickEventResult result = new GameObject("Trick").AddComponent<ChooseCardTrickEventResult>();
			Set(result, "m_cardType", CardType.Monster);
			Set(result, "m_numCards", 3);
			bool applied = false;
			// The callback records that the result was applied, which the test checks after the
			// second click.
			result.OnResultApplied = r => applied = true;
			CardChoiceContainer choice = deckManager.CardChoiceContainer;

			result.Apply();
			Program.Settle();
			Card picked = choice.Cards[0];
			Card[] others = choice.Cards.Skip(1).ToArray();
			Click(picked.Selectable);
			Assert.Contains(picked, deckManager.ZoomContainer.Cards);
			Click(picked.Selectable);
			Assert.True(applied);

			Assert.Same(deckManager.GetDiscardDeck(picked), picked.Container);
			// Unlike the plain choice, the picked card goes to its discard deck and the others
			// join the encounter.
			Assert.All(others, c => Assert.Same(deckManager.EncounterContainer, c.Container));
			Assert.Empty(choice.Cards);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
