/*
 * Builds the inventory side of the card table's UI. It sets the compare panel's old panel, the
 * equip prompt, one stun trait prefab shared by the sword and axe resources, the upgrade menu, and
 * the paperdoll camera. It also creates an inventory root whose paperdoll, inventory, context and
 * upgrade panels hold references to each other. Two helpers finish components: SelectableCards
 * makes a container's cards selectable, and Widgets reflects over a behaviour's fields to create
 * blank UI children for any that are still null.
 */
using System;
using System.Reflection;
using UnityEngine;

public static partial class CardTableLevel
{
	/// <summary>
	/// The inventory screen, its paperdoll and the upgrade menu; the compare panels' old panel and
	/// the equip prompt a zoomed piece of gear shows; the trait of the sword and the axe, with its
	/// tutorial dialogue.
	/// </summary>
	private static void BuildInventory(MenuManager a_menuManager, UIManager a_uiManager)
	{
		ComparePanelManager comparePanel = a_uiManager.ComparePanelManager;
		Set(comparePanel, "m_oldPanel", CardInfoPanel("Old", comparePanel.transform));
		EquipPrompt prompt = Child<EquipPrompt>("EquipPrompt", a_uiManager.transform);
		Transition promptTransition = prompt.gameObject.AddComponent<Transition>();
		Set(promptTransition, "m_autoShow", false);
		Set(prompt, "m_transition", promptTransition);
		Labels(prompt, "m_label");
		Set(a_uiManager, "m_equipPrompt", prompt);
		// A single trait prefab is built here and handed to both pieces of equipment below, so
		// both refer to the same TraitInfo, dialogue and tutorial id.
		EquipmentTemplate trait = Prefab<EquipmentTemplate>("StunTrait");
		TraitInfo traitInfo = trait.gameObject.AddComponent<TraitInfo>();
		Set(traitInfo, "m_name", "TRAIT_STUN");
		Set(traitInfo, "m_tutorialId", "TUTORIAL_TRAIT_STUN");
		TraitTutorialDialogue dialogue = DialoguePrefab<TraitTutorialDialogue>("TraitTutorialDialogue", "OK");
		Labels(dialogue, "m_nextLabel");
		Set(traitInfo, "m_dialoguePrefab", dialogue);
		// The sword's and the axe's trait: the first to be zoomed runs its tutorial.
		foreach (string equipment in new[] { "sword", "axe" })
		{
			// Each equipment asset gets its own one-element array, but both arrays hold the same
			// trait prefab.
			Set(Resources.Load("Equipment/" + equipment), "m_traitTemplatePrefabs", new[] { trait });
		}

		Set(a_menuManager, "m_upgradeMenu", Menu("UpgradeMenu", a_menuManager.transform));
		Camera paperdollCamera = Child<Camera>("PaperdollCamera", a_uiManager.transform);
		Set(a_uiManager, "m_paperdollCamera", paperdollCamera);
		// The inventory game state's initial menu is looked up once and given to both the
		// paperdoll panel and the inventory panel further down.
		Menu menu = Get<Menu>(UnityEngine.Object.FindObjectOfType<GameState_Inventory>(), "m_initialMenu");
		Transform root = Node("Inventory", a_uiManager.transform).transform;
		InventoryPanelManager manager = root.gameObject.AddComponent<InventoryPanelManager>();
		PaperdollPanel paperdollPanel = Widgets(Child<PaperdollPanel>("PaperdollPanel", root));
		InventoryPanel inventoryPanel = Child<InventoryPanel>("InventoryPanel", root);
		Set(manager, "m_paperdollPanel", paperdollPanel);
		Set(manager, "m_inventoryPanel", inventoryPanel);

		Paperdoll paperdoll = Child<Paperdoll>("Paperdoll", root);
		paperdoll.gameObject.AddComponent<Model>();
		Set(paperdoll, "m_inventory", paperdoll.gameObject.AddComponent<Inventory>());
		InventoryContextPanel contextPanel = Child<InventoryContextPanel>("Context", root);
		Set(contextPanel, "m_container", Container(typeof(CardContainer), "ContextCards", contextPanel.transform));
		Set(contextPanel, "m_cardInfo", Widgets(Child<InventoryCardInfo>("CardInfo", contextPanel.transform)));
		UpgradeCardPanel upgradePanel = Child<UpgradeCardPanel>("Upgrades", root);
		Set(upgradePanel, "m_container", Container(typeof(CardContainer), "UpgradeCards", upgradePanel.transform));
		// The slot and its camera container get no parent and are marked as prefabs, because the
		// paperdoll panel receives the slot as its node prefab rather than as a scene child.
		PaperdollSlot slot = (PaperdollSlot)Container(typeof(PaperdollSlot), "PaperdollSlot", null);
		Host.MarkPrefab(slot.gameObject);
		slot.gameObject.AddComponent<UISelectableItem>();
		// Here T is PaperdollSlot from the cast above, so Widgets reflects over that type's
		// fields.
		Widgets(slot);
		CardContainer cameraContainer = Container(typeof(CardContainer), "CameraContainer", null);
		Host.MarkPrefab(cameraContainer.gameObject);
		Set(slot, "m_cameraContainerPrefab", cameraContainer);
		Set(slot, "m_lightPrefab", Prefab<Light>("SlotLight"));
		Set(paperdollPanel, "m_menu", menu);
		Set(paperdollPanel, "m_paperdoll", paperdoll);
		Set(paperdollPanel, "m_nodePrefab", slot);
		Set(paperdollPanel, "m_nodeTransform", paperdollPanel.transform);
		Set(paperdollPanel, "m_selectableGroup", paperdollPanel.gameObject.AddComponent<UISelectableGroup>());
		Set(paperdollPanel, "m_inventoryPanel", inventoryPanel);
		Set(paperdollPanel, "m_contextPanel", contextPanel);
		Set(paperdollPanel, "m_upgradeCardPanel", upgradePanel);
		// Each name becomes both the node name and, with "m_" in front, the field it fills; for
		// example, "statContainer" fills m_statContainer.
		foreach (string name in new[] { "statContainer", "upgradeContainer", "offscreenStatContainer", "offscreenUpgradesContainer" })
		{
			Set(paperdollPanel, "m_" + name, Container(typeof(CardContainer), name, paperdollPanel.transform));
		}
		// The backing light is parented to the paperdoll camera, not to the panel, so it follows
		// the camera's transform.
		Set(paperdollPanel, "m_backingLightTransform", Node("BackingLight", paperdollCamera.transform).transform);

		// A group for each of the paperdoll's categories, whose slots put their cards in it.
		InventoryCategoryData.Category[] categories = (InventoryCategoryData.Category[])Enum.GetValues(typeof(InventoryCategoryData.Category));
		// Enum.GetValues gives one entry per category value, ordered by underlying value, so
		// groups[i] lines up with categories[i].
		InventoryGroup[] groups = new InventoryGroup[categories.Length];
		for (int i = 0; i < categories.Length; ++i)
		{
			groups[i] = Child<InventoryGroup>(categories[i].ToString(), inventoryPanel.transform);
			Set(groups[i], "m_category", categories[i]);
			Set(groups[i], "m_clippingPanel", groups[i].gameObject.AddComponent<UIPanel>());
			UISelectableGroup selectableGroup = groups[i].gameObject.AddComponent<UISelectableGroup>();
			Set(groups[i], "m_selectableGroup", selectableGroup);
			// The slot container is given the group's selectable group, so its cards are selected
			// within the group instead of in a group of their own. Each group gets exactly one
			// slot.
			InventorySlotContainer slotContainer = SelectableCards((InventorySlotContainer)Container(typeof(InventorySlotContainer), "Slot", groups[i].transform), selectableGroup);
			slotContainer.gameObject.AddComponent<UISelectableItem>();
			Set(groups[i], "m_inventorySlots", new[] { slotContainer });
		}
		Set(inventoryPanel, "m_menu", menu);
		Set(inventoryPanel, "m_paperdollPanel", paperdollPanel);
		Set(inventoryPanel, "m_groups", groups);
		Set(inventoryPanel, "m_inspectContainer", SelectableCards(Container(typeof(InventoryInspectContainer), "Inspect", inventoryPanel.transform), null));
		Set(a_uiManager, "m_inventoryPanelManager", manager);
	}

	/// <summary>
	/// Lets the container's cards be selected and clicked in a_group, or in a group of its own.
	/// </summary>
	private static T SelectableCards<T>(T a_container, UISelectableGroup a_group) where T : CardContainer
	{
		// Callers that pass null, such as the shop containers and the inspect container, get a new
		// selectable group added to the container's own game object.
		Set(a_container, "m_selectableGroup", a_group != null ? a_group : a_container.gameObject.AddComponent<UISelectableGroup>());
		Set(a_container, "m_cardsSelectable", true);
		return a_container;
	}

	/// <summary>
	/// Blank widgets in the behaviour's own empty label, sprite and panel fields.
	/// </summary>
	private static T Widgets<T>(T a_behaviour) where T : MonoBehaviour
	{
		foreach (FieldInfo field in typeof(T).GetFields(s_fieldFlags))
		{
			// Only fields that are still null get a widget, so any field set before this call is
			// left alone. A widget's node name is the field name minus its first two characters;
			// for example, "m_label" gives a node named "label".
			if ((field.FieldType == typeof(UILabel) || field.FieldType == typeof(UISprite) || field.FieldType == typeof(UIPanel)) && field.GetValue(a_behaviour) == null)
			{
				field.SetValue(a_behaviour, Node(field.Name.Substring(2), a_behaviour.transform).AddComponent(field.FieldType));
			}
		}
		return a_behaviour;
	}
}
