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

	/// <summary>
	/// A shop selling food at the given cost multiplier and buying back the reserve deck, with the
	/// shop menu, darken, voice and zoom group it uses.
	/// </summary>
	static Shop BuildShop(float a_costMultiplier, params Card[] a_food)
	{
		UIDarken darken = Child<UIDarken>("Darken", UIManager.Instance.transform);
		FadeUITexture fade = darken.gameObject.AddComponent<FadeUITexture>();
		Set(fade, "m_texture", darken.gameObject.AddComponent<UITexture>());
		Set(darken, "m_fade", fade);
		Set(UIManager.Instance, "m_darken", darken);
		new GameObject("Voice").AddComponent<Voice>();
		ZoomContainer zoom = DeckManager.Instance.ZoomContainer;
		Set(zoom, "m_selectableGroup", zoom.gameObject.AddComponent<UISelectableGroup>());
		Set(MenuManager.Instance, "m_shopMenu", PauseMenuTests.NewMenu<Menu>("ShopMenu", MenuManager.Instance.transform, MenuManager.StackPriority.Secondary));

		ShopEncounterDescriptor.Create();
		ShopEncounterDescriptor.Instance.ShopEncounterData = new ShopEncounter.Data
		{
			CostMultiplier = a_costMultiplier,
			Stock = new List<Shop.Stock> { Shop.Stock.BuyFood, Shop.Stock.SellItems },
			BuyItems = new List<Card>(),
			HealWounds = new List<Card>(),
			BuyFood = new List<Card>(a_food),
			BuyBlessings = new List<Card>(),
		};

		GameObject root = new GameObject("Shop");
		root.SetActive(false);
		Shop shop = root.AddComponent<Shop>();
		root.AddComponent<Animation>();
		ShopSettings settings = root.AddComponent<ShopSettings>();
		Set(settings, "m_buyFoodCardPrefab", CardPrefab<FortuneCard>("shop_buy_food", 0));
		Set(settings, "m_sellItemsCardPrefab", CardPrefab<FortuneCard>("shop_sell_items", 0));
		Set(shop, "m_shopSettings", settings);
		CardContainerLayout plain = Layout<CardContainerLayout>();
		Set(shop, "m_menuContainer", Container<CardContainer>("Menu", root.transform, Layout<ShopMenuLayout>()));
		Set(shop, "m_stockContainer", Container<ShopStockContainer>("Stock", root.transform, Layout<ShopStockLayout>()));
		foreach (string name in new[] { "Select", "Hidden", "MenuPile" })
		{
			Set(shop, "m_" + char.ToLower(name[0]) + name.Substring(1) + "Container", Container<CardContainer>(name, root.transform, plain));
		}
		root.SetActive(true);
		Host.RunFrames(1);
		shop.Init();
		Host.RunFrames(30);
		return shop;
	}

	static void Click(Card a_card)
	{
		a_card.Selectable.ClickAction(a_card.Selectable);
		Host.RunFrames(60);
	}

	static void ResetHooks()
	{
		Shop.ModifyBuyValue = null;
		Shop.ModifySellValue = null;
		Shop.ModifySaleGold = null;
		Shop.DisableSell = 0;
	}

	[Fact]
	public void BuyingChargesTheRoundedUpPriceAndSellingPaysTheRoundedDownPrice()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "shop_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			ResetHooks();
			Assert.True(Program.Boot(dataPath, TextWriter.Null));
			Card loot = CardManager.Instance.BuildCard(CardPrefab<FortuneCard>("loot", 7), DeckManager.Instance.ReserveDeck);
			Shop shop = BuildShop(1f, CardPrefab<FortuneCard>("food", 7));
			Shop.ModifyBuyValue = (ref float a_value) => a_value *= 1.5f;
			Shop.ModifySellValue = (ref float a_value) => a_value *= 0.5f;
			Shop.ModifySaleGold = (ref int a_gold) => a_gold += 1;
			Player.Instance.Gold = 20;
			ZoomContainer zoom = DeckManager.Instance.ZoomContainer;

			Click(shop.MenuContainer.Cards.Find(c => c.CardData.Id == "shop_buy_food"));
			Assert.Equal(Shop.Stock.BuyFood, shop.CurrentStock);
			Assert.Same(MenuManager.Instance.ShopMenu, MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Secondary));
			Card food = shop.StockContainer.Cards[0];
			Click(food);
			Assert.Contains(food, zoom.Cards);
			Click(food);
			Assert.Equal(9, Player.Instance.Gold);
			Assert.Contains(food, shop.StockContainer.Cards);

			Click(food);
			Assert.Contains(food, zoom.Cards);
			Assert.Null(food.Selectable.ClickAction);
			food.Selectable.CancelAction(food.Selectable);
			Host.RunFrames(60);
			Assert.Equal(9, Player.Instance.Gold);
			food.Selectable.CancelAction(food.Selectable);
			Host.RunFrames(60);
			Assert.Equal(Shop.Stock.None, shop.CurrentStock);

			Click(shop.MenuContainer.Cards.Find(c => c.CardData.Id == "shop_sell_items"));
			Assert.Equal(Shop.Stock.SellItems, shop.CurrentStock);
			Assert.Contains(loot, shop.StockContainer.Cards);
			Click(loot);
			Click(loot);
			Assert.Equal(13, Player.Instance.Gold);
			Host.RunFrames(30);
			Assert.False(loot);
			Assert.Empty(DeckManager.Instance.ReserveDeck.Cards);
			Assert.Equal(Shop.Stock.None, shop.CurrentStock);
		}
		finally
		{
			ResetHooks();
			EndBoot(dataPath);
		}
	}
}
