using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestGame;

public class InventoryTests
{
	static readonly Type[] s_widgets = { typeof(UILabel), typeof(UISprite), typeof(UIPanel) };

	/// <summary>
	/// Fills the behaviour's empty label, sprite and panel fields with blank child widgets.
	/// </summary>
	static T Widgets<T>(T a_behaviour) where T : MonoBehaviour
	{
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
		{
			if (Array.IndexOf(s_widgets, field.FieldType) >= 0 && field.GetValue(a_behaviour) == null)
			{
				GameObject gameObject = new GameObject(field.Name);
				gameObject.transform.parent = a_behaviour.transform;
				field.SetValue(a_behaviour, gameObject.AddComponent(field.FieldType));
			}
		}
		return a_behaviour;
	}

	static PaperdollSlot SlotPrefab(CardContainerLayout a_layout)
	{
		GameObject root = new GameObject("PaperdollSlot");
		root.SetActive(false);
		root.AddComponent<UISelectableItem>();
		PaperdollSlot slot = Widgets(root.AddComponent<PaperdollSlot>());
		Set(slot, "m_layoutPrefab", a_layout);
		CardContainer cameraContainer = new GameObject("CameraContainer").AddComponent<CardContainer>();
		Set(cameraContainer, "m_layoutPrefab", a_layout);
		Host.MarkPrefab(cameraContainer.gameObject);
		Set(slot, "m_cameraContainerPrefab", cameraContainer);
		Light light = new GameObject("Light").AddComponent<Light>();
		Host.MarkPrefab(light.gameObject);
		Set(slot, "m_lightPrefab", light);
		Host.MarkPrefab(root);
		root.SetActive(true);
		return slot;
	}

	static EquipmentCard SwordPrefab()
	{
		Weapon weapon = new GameObject("sword").AddComponent<Weapon>();
		Host.MarkPrefab(weapon.gameObject);
		Set(weapon, "m_type", WeaponType.OneHandedSword);
		Host.RegisterResource("Equipment/sword", weapon);
		CardTemplate template = new GameObject("PanelTemplate").AddComponent<CardTemplate>();
		template.gameObject.AddComponent<ColliderProxy>();
		Set(template, "m_effectSet", template.gameObject.AddComponent<EffectSet>());
		template.gameObject.AddComponent<UIPanel>();
		Set(template, "m_accessories", new Model.Accessory[0]);
		Host.MarkPrefab(template.gameObject);
		EquipmentCard card = ShopTests.CardPrefab<EquipmentCard>("sword", 5);
		Set(card, "m_cardTemplatePrefab", template);
		Set(card, "m_cardTemplate2DPrefab", template);
		card.EquipmentRef = new EquipmentCard.CachedEquipmentReference { m_equipmentPrefabPath = "Equipment/sword" };
		card.EquipmentRef.CacheData(weapon);
		return card;
	}

	static InventoryGroup WeaponGroup(Transform a_parent, CardContainerLayout a_layout)
	{
		InventoryGroup group = Child<InventoryGroup>("Weapons", a_parent);
		Set(group, "m_category", InventoryCategoryData.Category.Weapon);
		Set(group, "m_clippingPanel", group.gameObject.AddComponent<UIPanel>());
		Set(group, "m_selectableGroup", group.gameObject.AddComponent<UISelectableGroup>());
		Set(group, "m_inventorySlots", new[] { (InventorySlotContainer)ShopTests.Container<InventorySlotContainer>("Slot", group.transform, a_layout) });
		return group;
	}

	/// <summary>
	/// The inventory screen under the UI root: paperdoll, inventory panel and their manager, with
	/// the cameras, darken and upgrade menu they use. Both panels follow the inventory state's menu.
	/// </summary>
	static InventoryPanelManager BuildInventory()
	{
		UIManager ui = UIManager.Instance;
		foreach (string name in new[] { "camera2D", "camera3D", "paperdollCamera" })
		{
			Set(ui, "m_" + name, Child<Camera>(name, ui.transform));
		}
		UIDarken darken = Child<UIDarken>("Darken", ui.transform);
		FadeUITexture fade = darken.gameObject.AddComponent<FadeUITexture>();
		Set(fade, "m_texture", darken.gameObject.AddComponent<UITexture>());
		Set(darken, "m_fade", fade);
		Set(ui, "m_darken", darken);
		Set(ui, "m_inputBindings", new[]
		{
			new UIInputSprite.Binding { InputName = "Mouse0", ButtonString = "INPUT_MOUSE_LEFT" },
			new UIInputSprite.Binding { InputName = "Mouse1", ButtonString = "INPUT_MOUSE_RIGHT" },
		});
		Set(MenuManager.Instance, "m_upgradeMenu", PauseMenuTests.NewMenu<Menu>("UpgradeMenu", MenuManager.Instance.transform, MenuManager.StackPriority.Primary));
		FieldInfo initialMenu = typeof(GameState).GetField("m_initialMenu", BindingFlags.Instance | BindingFlags.NonPublic);
		Menu menu = (Menu)initialMenu.GetValue(Game.Instance.GetComponentsInChildren<GameState_Inventory>(true)[0]);

		GameObject root = new GameObject("Inventory");
		root.SetActive(false);
		root.transform.parent = ui.transform;
		CardContainerLayout layout = ShopTests.Layout<CardContainerLayout>();
		InventoryPanelManager manager = root.AddComponent<InventoryPanelManager>();
		PaperdollPanel paperdollPanel = Widgets(Child<PaperdollPanel>("PaperdollPanel", root.transform));
		InventoryPanel inventoryPanel = Child<InventoryPanel>("InventoryPanel", root.transform);
		Set(manager, "m_paperdollPanel", paperdollPanel);
		Set(manager, "m_inventoryPanel", inventoryPanel);

		Paperdoll paperdoll = Child<Paperdoll>("Paperdoll", root.transform);
		paperdoll.gameObject.AddComponent<Model>();
		Set(paperdoll, "m_inventory", paperdoll.gameObject.AddComponent<Inventory>());
		InventoryContextPanel contextPanel = Child<InventoryContextPanel>("Context", root.transform);
		Set(contextPanel, "m_container", ShopTests.Container<CardContainer>("ContextCards", contextPanel.transform, layout));
		Set(contextPanel, "m_cardInfo", Widgets(Child<InventoryCardInfo>("CardInfo", contextPanel.transform)));
		UpgradeCardPanel upgradePanel = Child<UpgradeCardPanel>("Upgrades", root.transform);
		Set(upgradePanel, "m_container", ShopTests.Container<CardContainer>("UpgradeCards", upgradePanel.transform, layout));
		Set(paperdollPanel, "m_menu", menu);
		Set(paperdollPanel, "m_paperdoll", paperdoll);
		Set(paperdollPanel, "m_nodePrefab", SlotPrefab(layout));
		Set(paperdollPanel, "m_nodeTransform", paperdollPanel.transform);
		Set(paperdollPanel, "m_selectableGroup", paperdollPanel.gameObject.AddComponent<UISelectableGroup>());
		Set(paperdollPanel, "m_inventoryPanel", inventoryPanel);
		Set(paperdollPanel, "m_contextPanel", contextPanel);
		Set(paperdollPanel, "m_upgradeCardPanel", upgradePanel);
		foreach (string name in new[] { "statContainer", "upgradeContainer", "offscreenStatContainer", "offscreenUpgradesContainer" })
		{
			Set(paperdollPanel, "m_" + name, ShopTests.Container<CardContainer>(name, paperdollPanel.transform, layout));
		}
		Set(paperdollPanel, "m_backingLightTransform", new GameObject("BackingLight").transform);
		Set(inventoryPanel, "m_menu", menu);
		Set(inventoryPanel, "m_paperdollPanel", paperdollPanel);
		Set(inventoryPanel, "m_groups", new[] { WeaponGroup(inventoryPanel.transform, layout) });
		Set(inventoryPanel, "m_inspectContainer", ShopTests.Container<InventoryInspectContainer>("Inspect", inventoryPanel.transform, layout));
		Set(ui, "m_inventoryPanelManager", manager);
		root.SetActive(true);
		Host.RunFrames(1);
		return manager;
	}

	[Fact]
	public void OpeningTheInventoryFromTheMapShowsThePaperdollAndClosingReturnsToTheMap()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "inventory_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			BootToMap(dataPath);
			InventoryPanelManager manager = BuildInventory();
			DeckManager deckManager = DeckManager.Instance;
			Card stat = CardManager.Instance.BuildCard(ShopTests.CardPrefab<FortuneCard>("gold", 0), deckManager.PlayerStatHand);
			CardManager.Instance.BuildCard(SwordPrefab(), deckManager.ReserveDeck);
			Host.RunFrames(30);
			MainNavBar navBar = UIManager.Instance.PrimaryNavBar;

			navBar.SelectButtonPress();
			Assert.IsType<GameState_Inventory>(Game.Instance.ActiveGameState);
			Host.RunFrames(90);
			Assert.Empty(deckManager.PlayerStatHand.Cards);
			Assert.NotNull(navBar.YButton.Action);

			navBar.YButton.Action();
			Host.RunFrames(60);
			Assert.Same(MenuManager.Instance.UpgradeMenu, MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Primary));
			navBar.YButton.Action();
			Host.RunFrames(60);
			Assert.IsType<GameState_Inventory>(Game.Instance.ActiveGameState);

			InventorySlotContainer inventorySlot = manager.GetComponentInChildren<InventorySlotContainer>();
			Card sword = inventorySlot.Cards[0];
			Assert.Equal("sword", sword.CardData.Id);
			PaperdollSlot slot = Array.Find(manager.GetComponentsInChildren<PaperdollSlot>(), s => s.CategoryData.category == InventoryCategoryData.Category.Weapon);
			UISelectableItem item = slot.GetComponent<UISelectableItem>();
			item.ClickAction(item);
			PauseMenuTests.Click(sword.Selectable);
			Host.RunFrames(30);
			Assert.IsType<InventoryInspectContainer>(sword.Container);
			PauseMenuTests.Click(sword.Selectable);
			Host.RunFrames(30);
			Assert.Equal("sword", slot.TopCard.CardData.Id);
			Assert.Empty(inventorySlot.Cards);
			Assert.NotNull(Player.Instance.InventoryData.Weapon);

			item.CancelAction(item);
			Host.RunFrames(90);
			Assert.IsType<GameState_Map>(Game.Instance.ActiveGameState);
			Assert.Contains(stat, deckManager.PlayerStatHand.Cards);
			Assert.Equal("sword", deckManager.PlayerEquipmentHand.TopCard.CardData.Id);
			Assert.Empty(deckManager.ReserveDeck.Cards);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
