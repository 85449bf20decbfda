using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestGame;

public class EquipTests
{
	static UICardInfoPanel InfoPanel(string a_name, Transform a_parent)
	{
		UICardInfoPanel panel = Child<UICardInfoPanel>(a_name, a_parent);
		foreach (string label in new[] { "m_name", "m_stat", "m_value", "m_description" })
		{
			Set(panel, label, Child<UILabel>(label, panel.transform));
		}
		Set(panel, "m_tween", Child<UITween>("Tween", panel.transform));
		return panel;
	}

	/// <summary>
	/// The zoom's darken, the compare panels, the equip prompt and the voice a zoom uses.
	/// </summary>
	internal static void AddZoomScene()
	{
		UIManager ui = UIManager.Instance;
		UIDarken darken = Child<UIDarken>("Darken", ui.transform);
		FadeUITexture fade = darken.gameObject.AddComponent<FadeUITexture>();
		Set(fade, "m_texture", darken.gameObject.AddComponent<UITexture>());
		Set(darken, "m_fade", fade);
		Set(ui, "m_darken", darken);
		ComparePanelManager compare = Child<ComparePanelManager>("ComparePanel", ui.transform);
		Set(compare, "m_newPanel", InfoPanel("New", compare.transform));
		Set(compare, "m_oldPanel", InfoPanel("Old", compare.transform));
		Set(ui, "m_comparePanelManager", compare);
		EquipPrompt prompt = Child<EquipPrompt>("EquipPrompt", ui.transform);
		Transition transition = prompt.gameObject.AddComponent<Transition>();
		transition.AutoShow = false;
		Set(prompt, "m_transition", transition);
		Set(prompt, "m_label", Child<UILabel>("Label", prompt.transform));
		Set(ui, "m_equipPrompt", prompt);
		Set(ui, "m_inputBindings", new[]
		{
			new UIInputSprite.Binding { InputName = "Mouse0", ButtonString = "INPUT_MOUSE_LEFT" },
			new UIInputSprite.Binding { InputName = "Mouse1", ButtonString = "INPUT_MOUSE_RIGHT" },
		});
		new GameObject("Voice").AddComponent<Voice>();
		ZoomContainer zoom = DeckManager.Instance.ZoomContainer;
		Set(zoom, "m_selectableGroup", zoom.gameObject.AddComponent<UISelectableGroup>());
	}

	internal static EquipmentCard Prefab(string a_id)
	{
		Weapon equipment = new GameObject(a_id).AddComponent<Weapon>();
		Host.MarkPrefab(equipment.gameObject);
		Set(equipment, "m_type", WeaponType.OneHandedSword);
		Host.RegisterResource("Equipment/" + a_id, equipment);
		EquipmentCard card = ShopTests.CardPrefab<EquipmentCard>(a_id + "_card", 5);
		card.EquipmentRef = new EquipmentCard.CachedEquipmentReference { m_equipmentPrefabPath = "Equipment/" + a_id };
		card.EquipmentRef.CacheData(equipment);
		return card;
	}

	/// <summary>
	/// Draws the card into the encounter as a result does, waits for its zoom and clicks it.
	/// </summary>
	static EquipmentCard DrawAndClick(EquipmentCard a_prefab)
	{
		DrawSpecificCardEventResult result = new GameObject("Draw").AddComponent<DrawSpecificCardEventResult>();
		Set(result, "m_cardPrefabs", new Card[] { a_prefab });
		result.Apply();
		ZoomContainer zoom = DeckManager.Instance.ZoomContainer;
		for (int frame = 0; frame < 300 && zoom.Cards.Count == 0; ++frame)
		{
			Host.RunFrames(1);
		}
		Host.RunFrames(30);
		EquipmentCard card = (EquipmentCard)zoom.Cards.Single();
		PauseMenuTests.Click(card.Selectable);
		Host.RunFrames(60);
		return card;
	}

	static string Text(ComparePanelManager a_manager, string a_panel)
	{
		Component panel = (Component)typeof(ComparePanelManager).GetField(a_panel, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(a_manager);
		return panel.transform.FindChild("m_name").GetComponent<UILabel>().text;
	}

	[Fact]
	public void ZoomedGearEquipsIntoAnEmptySlotAndATakenSlotPromptsToCompareThenEquipOrStore()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "equip_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			BootToMap(dataPath);
			AddZoomScene();
			DeckManager deckManager = DeckManager.Instance;
			UIManager ui = UIManager.Instance;
			Transition prompt = ui.EquipPrompt.GetComponent<Transition>();
			Assert.Empty(deckManager.PlayerEquipmentHand.Cards);

			EquipmentCard sword = DrawAndClick(Prefab("sword"));
			Assert.Same(deckManager.PlayerEquipmentHand, sword.Container);
			Assert.False(prompt.AutoShow);

			EquipmentCard axe = DrawAndClick(Prefab("axe"));
			Assert.Same(deckManager.ZoomContainer, axe.Container);
			Assert.True(prompt.AutoShow);
			Assert.Equal("MENU_EQUIP_PROMPT", ui.EquipPrompt.GetComponentInChildren<UILabel>().text);
			Assert.Equal("axe_card", Text(ui.ComparePanelManager, "m_newPanel"));
			Assert.Equal("sword_card", Text(ui.ComparePanelManager, "m_oldPanel"));
			PauseMenuTests.Click(axe.Selectable);
			Host.RunFrames(60);
			Assert.Equal(new Card[] { axe }, deckManager.PlayerEquipmentHand.Cards);
			Assert.Contains(sword, deckManager.ReserveDeck.Cards);
			Assert.False(prompt.AutoShow);

			EquipmentCard mace = DrawAndClick(Prefab("mace"));
			Assert.True(prompt.AutoShow);
			mace.Selectable.CancelAction(mace.Selectable);
			Host.RunFrames(60);
			Assert.Equal(new Card[] { axe }, deckManager.PlayerEquipmentHand.Cards);
			Assert.Contains(mace, deckManager.ReserveDeck.Cards);
			Assert.False(prompt.AutoShow);
			Assert.Empty(deckManager.ZoomContainer.Cards);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}

	[Fact]
	public void ABlessingEnteringTheModifierHandAppliesItsRulesAndRevertsThemOnLeaving()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "blessing_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			BootToMap(dataPath);
			new GameObject("Voice").AddComponent<Voice>();
			ModifierCard prefab = ShopTests.CardPrefab<ModifierCard>("greed", 0);
			prefab.Type = ModifierCard.ModifierType.Blessing;
			prefab.ModiferPrefab = new GameObject("GreedModifier").AddComponent<Modifier>();
			Host.MarkPrefab(prefab.ModiferPrefab.gameObject);
			GoldMetaModifier gold = Child<GoldMetaModifier>("Gold", prefab.transform);
			Set(gold, "m_multiplier", 2f);
			prefab.MetaModifiers.Add(gold);
			DeckManager deckManager = DeckManager.Instance;
			Player player = Player.Instance;
			ModifierCard card = (ModifierCard)CardManager.Instance.BuildCard(prefab, deckManager.OffscreenContainer);
			int startGold = player.Gold;

			card.Activate();
			Host.RunFrames(30);
			Assert.Same(deckManager.PlayerModifierHand, card.Container);
			Assert.Same(card, player.ModifiersData.Blessings.Single().Card);
			Assert.Empty(player.ModifiersData.Curses);
			player.Gold += 5;
			Assert.Equal(startGold + 10, player.Gold);

			CardManager.Instance.DealCard(card.Container, deckManager.GetDiscardDeck(card), card);
			Host.RunFrames(30);
			Assert.Empty(player.ModifiersData.Blessings);
			player.Gold += 5;
			Assert.Equal(startGold + 15, player.Gold);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
