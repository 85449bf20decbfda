using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class ChooseCardTests
{
	/// <summary>
	/// The card-choice caption and the darken strip behind a zoomed choice.
	/// </summary>
	static UILabel AddCardChoiceUI()
	{
		UIManager ui = UIManager.Instance;
		UICardChoice cardChoice = Child<UICardChoice>("CardChoice", ui.transform);
		UILabel text = Child<UILabel>("Text", cardChoice.transform);
		Set(cardChoice, "m_tween", Child<UITween>("Tween", cardChoice.transform));
		Set(cardChoice, "m_text", text);
		Set(ui, "m_cardChoiceUI", cardChoice);
		UIDarken strip = Child<UIDarken>("DarkenStrip", ui.transform);
		FadeUITexture fade = strip.gameObject.AddComponent<FadeUITexture>();
		Set(fade, "m_texture", strip.gameObject.AddComponent<UITexture>());
		Set(strip, "m_fade", fade);
		Set(ui, "m_darkenStrip", strip);
		return text;
	}

	[Fact]
	public void PickingOneOfTheDrawnCardsKeepsItAndDiscardsTheRest()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "choosecard_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			BootToMap(dataPath);
			EquipTests.AddZoomScene();
			UILabel caption = AddCardChoiceUI();
			DeckManager deckManager = DeckManager.Instance;
			foreach (string id in new[] { "sword", "axe", "mace" })
			{
				CardManager.Instance.BuildCard(EquipTests.Prefab(id), deckManager.EquipmentDeck);
			}
			ChooseCardEventResult result = new GameObject("Choose").AddComponent<ChooseCardEventResult>();
			result.CardType = CardType.Equipment;
			result.NumCards = 3;
			result.RequiredCards = 1;
			bool applied = false;
			result.OnResultApplied = r => applied = true;
			CardChoiceContainer choice = deckManager.CardChoiceContainer;

			result.Apply();
			Assert.True(RunUntil(() => choice.Cards.Count == 3 && UISelectionManager.Instance.SelectableGroup == choice.SelectableGroup));
			Assert.Equal("MENU_CHOOSE_CARD_TO_KEEP", caption.text);
			Card kept = choice.Cards[1];
			Card[] others = choice.Cards.Where(c => c != kept).ToArray();
			PauseMenuTests.Click(kept.Selectable);
			Assert.True(RunUntil(() => deckManager.ZoomContainer.Cards.Contains(kept)));
			Host.RunFrames(30);
			PauseMenuTests.Click(kept.Selectable);
			Assert.True(RunUntil(() => applied));
			Host.RunFrames(30);

			Assert.Equal(new[] { kept }, deckManager.PlayerEquipmentHand.Cards);
			Assert.Empty(choice.Cards);
			Assert.All(others, c => Assert.Same(deckManager.GetDiscardDeck(c), c.Container));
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
			Host.Reset();
			BootToMap(dataPath);
			EquipTests.AddZoomScene();
			AddCardChoiceUI();
			DeckManager deckManager = DeckManager.Instance;
			foreach (string id in new[] { "rat", "bat", "imp" })
			{
				CardManager.Instance.BuildCard(ShopTests.CardPrefab<MonsterCard>(id, 0), deckManager.MonsterDeck);
			}
			ChooseCardTrickEventResult result = new GameObject("Trick").AddComponent<ChooseCardTrickEventResult>();
			Set(result, "m_cardType", CardType.Monster);
			Set(result, "m_numCards", 3);
			bool applied = false;
			result.OnResultApplied = r => applied = true;
			CardChoiceContainer choice = deckManager.CardChoiceContainer;

			result.Apply();
			Assert.True(RunUntil(() => choice.Cards.Count == 3 && UISelectionManager.Instance.SelectableGroup == choice.SelectableGroup));
			Card picked = choice.Cards[0];
			Card[] others = choice.Cards.Skip(1).ToArray();
			PauseMenuTests.Click(picked.Selectable);
			Assert.True(RunUntil(() => deckManager.ZoomContainer.Cards.Contains(picked)));
			Host.RunFrames(30);
			PauseMenuTests.Click(picked.Selectable);
			Assert.True(RunUntil(() => applied));
			Host.RunFrames(30);

			Assert.Same(deckManager.GetDiscardDeck(picked), picked.Container);
			Assert.Equal(others.OrderBy(c => c.name), deckManager.EncounterContainer.Cards.OrderBy(c => c.name));
			Assert.Empty(choice.Cards);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
