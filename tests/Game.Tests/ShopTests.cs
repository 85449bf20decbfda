using System;
using System.IO;
using UnityEngine;
using Xunit;
using static TestGame;

public class ShopTests
{
	/// <summary>
	/// The price hooks are static and outlive a test, so they are cleared in finally.
	/// </summary>
	static void ResetHooks()
	{
		Shop.ModifyBuyValue = null;
		Shop.ModifySellValue = null;
		Shop.ModifySaleGold = null;
	}

	/// <summary>
	/// A mace kept in reserve is sold, at half its value of 5 rounded down plus one, and food is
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
			Card mace = CardManager.Instance.BuildCard(CardManager.Instance.GetCardById("mace_card"), DeckManager.Instance.ReserveDeck);
			Shop.ModifyBuyValue = (ref float a_value) => a_value *= 1.25f;
			Shop.ModifySellValue = (ref float a_value) => a_value *= 0.5f;
			Shop.ModifySaleGold = (ref int a_gold) => a_gold += 1;
			Click("MapLayoutSlot (0, 1)");
			Click("1");
			Click("Trade");
			Click("Continue");
			Assert.True(RunUntil(() => Game.Instance.ActiveGameState is GameState_Level_Play));
			Assert.NotNull(PlayerController.Instance);
			// The shop opens with 0 gold, so the food can only be paid for with the mace's sale.
			Assert.Equal(0, Player.Instance.Gold);

			Click("shop_sell_items");
			Assert.Same(MenuManager.Instance.ShopMenu, MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Secondary));
			Click("mace_card");
			Click("mace_card");
			// 5 × 0.5 = 2.5, rounded down to 2, plus 1 makes 3 gold. The first click picks the
			// mace and the second sells it, destroying the card.
			Assert.Equal(3, Player.Instance.Gold);
			Assert.Contains(Program.Clickable(), a_item => a_item.name == "shop_buy_food");
			Assert.False(mace);

			int food = Player.Instance.Food;
			Click("shop_buy_food");
			Click("food_card");
			Click("food_card");
			// 2 × 1.25 = 2.5, rounded up to 3, which spends all 3 gold.
			Assert.Equal(0, Player.Instance.Gold);
			Assert.Equal(food + 2, Player.Instance.Food);

			// Each bButton backs out of one shop panel, and the last one asks for a confirmation
			// before leaving the shop.
			Hover("food_card");
			Click("bButton");
			Hover("shop_buy_food");
			Click("bButton");
			Click("OK");
			Assert.IsType<GameState_Map>(Game.Instance.ActiveGameState);
			Assert.Null(Shop.Instance);
			Assert.Null(PlayerController.Instance);
			Assert.DoesNotContain("Exception", errors.ToString());
		}
		finally
		{
			ResetHooks();
			EndBoot(dataPath);
		}
	}

	[Fact]
	public void TheInventoryOpensAndClosesInTheShopButNotOverItsStockWhichIsThenSoldAndBought()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "shop_" + Guid.NewGuid().ToString("N"));
		try
		{
			PlayToMap(dataPath);
			StringWriter errors = CaptureErrors();
			CardManager.Instance.BuildCard(CardManager.Instance.GetCardById("mace_card"), DeckManager.Instance.ReserveDeck);
			Click("MapLayoutSlot (0, 1)");
			Click("1");
			Click("Trade");
			Click("Continue");
			Key("I");
			Assert.IsType<GameState_Inventory>(Game.Instance.ActiveGameState);
			Click("bButton");
			Assert.IsType<GameState_Level_Play>(Game.Instance.ActiveGameState);

			Click("shop_sell_items");
			Key("I");
			Assert.IsType<GameState_Level_Play>(Game.Instance.ActiveGameState);
			Click("mace_card");
			Click("mace_card");
			// The buy button only becomes clickable some frames after the sale.
			Assert.True(RunUntil(() => Program.Clickable().Exists(a_item => a_item.name == "shop_buy_food")));
			int food = Player.Instance.Food;
			Click("shop_buy_food");
			Click("food_card");
			Click("food_card");
			Assert.Equal(food + 2, Player.Instance.Food);
			Assert.DoesNotContain("Exception", errors.ToString());
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
