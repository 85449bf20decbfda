using System;
using System.IO;
using System.Linq;
using Xunit;
using static TestGame;

public class InventoryTests
{
	[Fact]
	public void TheInventoryOpensFromTheMapShowsTheUpgradesAndEquipsACardFromTheReserveIntoThePaperdoll()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "inventory_" + Guid.NewGuid().ToString("N"));
		try
		{
			PlayToEncounter(dataPath);
			EquipTests.Arm();
			// Picking the axe in the compare prompt leaves the sword in the reserve.
			Click("axe_card");
			DeckManager deckManager = DeckManager.Instance;
			Assert.Equal("sword_card", deckManager.ReserveDeck.Cards.Single().CardData.Id);

			Key("I");
			Assert.IsType<GameState_Inventory>(Game.Instance.ActiveGameState);
			// The stat hand is emptied while the inventory is open and holds three cards again
			// after returning to the map.
			Assert.Empty(deckManager.PlayerStatHand.Cards);
			Key("Y");
			Assert.Same(MenuManager.Instance.UpgradeMenu, MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Primary));
			Key("Y");
			Assert.IsType<GameState_Inventory>(Game.Instance.ActiveGameState);
			Assert.NotSame(MenuManager.Instance.UpgradeMenu, MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Primary));

			// Single also asserts that exactly one clickable paperdoll slot is for weapons.
			PaperdollSlot slot = Program.Clickable().Select(a_item => a_item.GetComponent<PaperdollSlot>()).Single(a_slot => a_slot != null && a_slot.CategoryData.category == InventoryCategoryData.Category.Weapon);
			Assert.Equal("axe_card", slot.TopCard.CardData.Id);
			Click(slot.Selectable);
			// The first sword click moves it into the inspect container; the second equips it.
			Click("sword_card");
			Assert.IsType<InventoryInspectContainer>(Program.Clickable().Single(a_item => a_item.GetComponent<Card>() != null).GetComponent<Card>().Container);
			Click("sword_card");
			Assert.Equal("sword_card", slot.TopCard.CardData.Id);
			Assert.Equal("sword_card", Player.Instance.InventoryData.Weapon.Card.CardData.Id);

			Click("bButton");
			Assert.IsType<GameState_Map>(Game.Instance.ActiveGameState);
			Assert.Equal(3, deckManager.PlayerStatHand.Cards.Count);
			Assert.Equal("sword_card", deckManager.PlayerEquipmentHand.Cards.Single().CardData.Id);
			// Back on the map, the swap shows in the decks: the sword is in the equipment hand and
			// the axe is back in the reserve.
			Assert.Equal("axe_card", deckManager.ReserveDeck.Cards.Single().CardData.Id);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}

	[Fact]
	public void TheInventoryKeyLeavesAnEncounterUnderWayWithItsChoices()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "inventory_" + Guid.NewGuid().ToString("N"));
		try
		{
			PlayToEncounter(dataPath);
			// The state stays Map, and Forage can still be clicked afterwards, so the encounter
			// was left running.
			Key("I");
			Assert.IsType<GameState_Map>(Game.Instance.ActiveGameState);
			Click("Forage");
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
