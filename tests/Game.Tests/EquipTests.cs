/*
 * Checks equipping. After Arm, the sword fills the empty equipment slot and the axe opens a prompt
 * comparing the two. Picking the axe swaps it in and sends the sword to the reserve. A blessing
 * given an extra max-health meta modifier doubles gold gains and raises max health only while it
 * sits in the modifier hand. Arm is also used by the inventory tests.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class EquipTests
{
	/// <summary>
	/// In the crossroads, the Arm choice: the sword, zoomed first, runs the trait tutorial
	/// (OK closes it) and equips into the empty slot; the axe, clicked, brings up the compare prompt.
	/// </summary>
	internal static void Arm()
	{
		Click("Arm");
		Click("Continue");
		Click("OK");
		Click("sword_card");
		Click("axe_card");
	}

	[Fact]
	public void ZoomedGearEquipsIntoAnEmptySlotAndATakenSlotComparesOldAndNewThenSwaps()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "equip_" + Guid.NewGuid().ToString("N"));
		try
		{
			PlayToEncounter(dataPath);
			Arm();
			DeckManager deckManager = DeckManager.Instance;
			UIManager ui = UIManager.Instance;
			Assert.Equal("sword_card", deckManager.PlayerEquipmentHand.Cards.Single().CardData.Id);
			// AutoShow on the prompt's transition is true while the compare is open and false once
			// it is resolved.
			Assert.True(ui.EquipPrompt.GetComponent<Transition>().AutoShow);
			Assert.Equal("MENU_EQUIP_PROMPT", ui.EquipPrompt.GetComponentInChildren<UILabel>().text);
			UICardInfoPanel[] panels = ui.ComparePanelManager.GetComponentsInChildren<UICardInfoPanel>();
			// The new card's panel comes first, then the equipped card's.
			Assert.Equal(new[] { "axe_card", "sword_card" }, panels.Select(a_panel => Get<UILabel>(a_panel, "m_name").text));

			Click("axe_card");
			Assert.Equal("axe_card", deckManager.PlayerEquipmentHand.Cards.Single().CardData.Id);
			Assert.Equal("sword_card", deckManager.ReserveDeck.Cards.Single().CardData.Id);
			Assert.False(ui.EquipPrompt.GetComponent<Transition>().AutoShow);
			Assert.IsType<GameState_Map>(Game.Instance.ActiveGameState);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}

	[Fact]
	public void ABlessingEnteringTheModifierHandDoublesGoldGainsUntilItLeaves()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "blessing_" + Guid.NewGuid().ToString("N"));
		try
		{
			PlayToEncounter(dataPath);
			Card prefab = CardManager.Instance.GetCardById("blessing_card");
			// The meta modifier is added to the card prefab, so the blessing dealt by Pray carries
			// it.
			ModifierPlayerMaxHealthMetaModifier blessedHealth = Child<ModifierPlayerMaxHealthMetaModifier>("BlessedHealth", prefab);
			Set(blessedHealth, "m_maxHealth", 2f);
			prefab.MetaModifiers.Add(blessedHealth);
			Player player = Player.Instance;
			float maxHealth = player.MaxHealth;
			Click("Pray");
			Click("Continue");
			Click("blessing_card");
			DeckManager deckManager = DeckManager.Instance;
			ModifierCard card = (ModifierCard)deckManager.PlayerModifierHand.Cards.Single();
			Assert.Same(card, player.ModifiersData.Blessings.Single().Card);
			Assert.Equal(maxHealth + 2f, (float)player.MaxHealth);
			int gold = player.Gold;
			player.Gold += 5;
			// While the blessing is held, a gain of 5 gold counts as 10.
			Assert.Equal(gold + 10, player.Gold);

			// Dealing the card from its container to its discard deck takes it out of the modifier
			// hand. The 30 frames let the move finish before the checks.
			CardManager.Instance.DealCard(card.Container, deckManager.GetDiscardDeck(card), card);
			Host.RunFrames(30);
			Assert.Empty(player.ModifiersData.Blessings);
			Assert.Equal(maxHealth, (float)player.MaxHealth);
			player.Gold += 5;
			// Total is the earlier 10 plus an undoubled 5, since the blessing has left.
			Assert.Equal(gold + 15, player.Gold);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
