using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestGame;

public class ShopTests
{
	internal static T CardPrefab<T>(string a_id, int a_value) where T : Card
	{
		GameObject gameObject = new GameObject(a_id);
		Host.MarkPrefab(gameObject);
		gameObject.AddComponent<MotionController>();
		T card = gameObject.AddComponent<T>();
		Card court = CardManager.Instance.GetCardById("court_card");
		Set(card, "m_cardData", new Domain.Model.Data.CardData(a_id));
		Set(card, "m_title", a_id);
		Set(card, "m_description", "");
		Set(card, "m_value", a_value);
		card.EventResults = new List<EncounterEventResult>();
		card.MetaModifiers = new List<MetaModifier>();
		foreach (string field in new[] { "m_cardTemplatePrefab", "m_cardTemplate2DPrefab" })
		{
			Set(card, field, typeof(Card).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(court));
		}
		return card;
	}

	internal static CardContainer Container<T>(string a_name, Transform a_parent, CardContainerLayout a_layout) where T : CardContainer
	{
		GameObject gameObject = new GameObject(a_name);
		gameObject.SetActive(false);
		gameObject.transform.parent = a_parent;
		T container = gameObject.AddComponent<T>();
		Set(container, "m_layoutPrefab", a_layout);
		Set(container, "m_selectableGroup", gameObject.AddComponent<UISelectableGroup>());
		gameObject.SetActive(true);
		return container;
	}

	internal static T Layout<T>() where T : CardContainerLayout
	{
		GameObject gameObject = new GameObject(typeof(T).Name);
		Host.MarkPrefab(gameObject);
		return gameObject.AddComponent<T>();
	}

	static void ResetHooks()
	{
		Shop.ModifyBuyValue = null;
		Shop.ModifySellValue = null;
		Shop.ModifySaleGold = null;
	}

	/// <summary>
	/// A sword kept in reserve is sold, at half its value of 5 rounded down plus one, and food is
	/// bought with the gold, at a quarter more than its value of 2 rounded up.
	/// </summary>
	[Fact]
	public void SellingPaysTheRoundedDownPriceAndBuyingChargesTheRoundedUpPrice()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "shop_" + Guid.NewGuid().ToString("N"));
		StringWriter errors = new StringWriter();
		try
		{
			PlayToMap(dataPath);
			CaptureErrors(errors);
			Card sword = CardManager.Instance.BuildCard(CardManager.Instance.GetCardById("sword_card"), DeckManager.Instance.ReserveDeck);
			Shop.ModifyBuyValue = (ref float a_value) => a_value *= 1.25f;
			Shop.ModifySellValue = (ref float a_value) => a_value *= 0.5f;
			Shop.ModifySaleGold = (ref int a_gold) => a_gold += 1;
			Click("MapLayoutSlot (0, 1)");
			Click("1");
			Click("Trade");
			Click("Continue");
			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Level_Play));
			Assert.NotNull(PlayerController.Instance);
			Assert.Equal(0, Player.Instance.Gold);

			Click("shop_sell_items");
			Assert.Same(MenuManager.Instance.ShopMenu, MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Secondary));
			Click("sword_card");
			Click("sword_card");
			Assert.Equal(3, Player.Instance.Gold);
			Assert.True(RunUntil(() => Program.Clickable().Exists(a_item => a_item.name == "shop_buy_food")));
			Assert.False(sword);

			int food = Player.Instance.Food;
			Click("shop_buy_food");
			Click("food_card");
			Click("food_card");
			Assert.Equal(0, Player.Instance.Gold);
			Assert.Equal(food + 2, Player.Instance.Food);
			Assert.DoesNotContain("Exception", errors.ToString());
		}
		finally
		{
			ResetHooks();
			EndBoot(dataPath);
		}
	}
}
