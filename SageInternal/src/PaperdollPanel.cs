/*
 * Runs the equipment screen: eight slots laid out in a circle, each tied to an inventory category,
 * with the input direction picking a slot. When its menu starts showing, the player's card hands
 * are moved onto the paperdoll camera. Once the transitions finish, FillPaperdoll deals upgrade,
 * stat, equipment and modifier cards into the screen's containers, equips them into the slots and
 * unlocks selection. Selecting or clicking a slot drives the inventory and context panels, and
 * Equip places a card into its slot. TransitionHandsOut reverses the fill, rebuilding the reserve
 * deck and returning cards to the hands, while TransitionToUpgradeMenu parks upgrade and stat
 * cards instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Domain.Model.Data;

public class PaperdollPanel : MonoBehaviour {
	public delegate void OnTransitionCompleteEvent();

	[SerializeField]
	private Menu m_menu;

	[SerializeField]
	private Paperdoll m_paperdoll;

	[SerializeField]
	private PaperdollSlot m_nodePrefab;
	[SerializeField]
	private Transform m_nodeTransform;
	[SerializeField]
	private float m_radius;
	[SerializeField]
	private UISelectableGroup m_selectableGroup;
	[SerializeField]
	private InventoryCategoryData.Category m_initialSelection = InventoryCategoryData.Category.Weapon;
	[SerializeField]
	private InventoryPanel m_inventoryPanel;
	[SerializeField]
	private InventoryContextPanel m_contextPanel;
	[SerializeField]
	private UpgradeCardPanel m_upgradeCardPanel;
    [SerializeField]
    private UILabel m_title;
	[SerializeField]
	private CardContainer m_statContainer;
	[SerializeField]
	private CardContainer m_upgradeContainer;
	[SerializeField]
	private CardContainer m_offscreenStatContainer;
	[SerializeField]
	private CardContainer m_offscreenUpgradesContainer;
	[SerializeField]
	private Transform m_backingLightTransform;

	/// <summary>
	/// Filled once in Start in category-list order, which is also clockwise order around the ring
	/// from the top; Update's index maths relies on that order.
	/// </summary>
	private List<PaperdollSlot> m_slots = new List<PaperdollSlot>();
	/// <summary>
	/// When non-empty, the upgrade cards are already built and FillPaperdoll skips building them;
	/// TransitionHandsOut replaces it with an empty list so the next open rebuilds them.
	/// </summary>
	private List<Card> m_upgradeCards = new List<Card>();
	/// <summary>
	/// Angular shift measured in slot steps; with eight slots it is -2, which puts slot 0 at the
	/// top of the circle.
	/// </summary>
	private float m_offset;
	private PaperdollSlot m_lastExaminedSlot;

	public List<PaperdollSlot> Slots {
		get { return m_slots; }
	}
	/// <summary>
	/// Invoked at the end of FillPaperdoll, after the slots are filled and selection is unlocked;
	/// it may be left null.
	/// </summary>
	public OnTransitionCompleteEvent OnOpen { get; set; }
	public PaperdollSlot LastExaminedSlot {
		get { return m_lastExaminedSlot; }
	}

	private void Start() {
		// The model stays hidden until FillPaperdoll shows it.
		m_paperdoll.gameObject.SetActive(false);
		List<InventoryCategoryData> inventorySlots = new List<InventoryCategoryData>();
		inventorySlots.Add(new InventoryCategoryData(InventoryCategoryData.Category.Modifier, typeof(ModifierCard)));
		inventorySlots.Add(new InventoryCategoryData(InventoryCategoryData.Category.Helm, typeof(Helm)));
		inventorySlots.Add(new InventoryCategoryData(InventoryCategoryData.Category.Shield, typeof(Shield)));
		inventorySlots.Add(new InventoryCategoryData(InventoryCategoryData.Category.Artifact, typeof(Artifact)));
		inventorySlots.Add(new InventoryCategoryData(InventoryCategoryData.Category.Trinket, typeof(Trinket)));
		inventorySlots.Add(new InventoryCategoryData(InventoryCategoryData.Category.Gloves, typeof(Gloves)));
		inventorySlots.Add(new InventoryCategoryData(InventoryCategoryData.Category.Weapon, typeof(Weapon)));
		inventorySlots.Add(new InventoryCategoryData(InventoryCategoryData.Category.Armour, typeof(Armour)));
		m_menu.OnTransitionStart += OnTransitionStart;
		m_menu.OnTransitionsComplete += OnTransitionsComplete;
		// Eight slots give -8/4 = -2 slot steps, a quarter turn.
		m_offset = -inventorySlots.Count / 4f;
		for(int i = 0; i < inventorySlots.Count; ++i) {
			PaperdollSlot newNode = ObjectUtils.Instantiate<PaperdollSlot>(m_nodePrefab, m_nodeTransform);
			// Converts -(i + offset) slot steps of 45 degrees into radians: i=0 gives +90 degrees
			// (top), i=2 gives 0 (right) and i=6 gives -180 (left), so slots run clockwise from
			// the top.
			float angle = 0.0174532925f * -(i + m_offset) * (360f / inventorySlots.Count);
			Vector3 position = new Vector3(m_radius * Mathf.Cos(angle), m_radius * Mathf.Sin(angle), 0f);
			newNode.transform.localPosition = position;
			newNode.CategoryData = inventorySlots[i];
			newNode.OnClickEvent += OnSlotClicked;
			newNode.OnCancelEvent += OnSlotCancelled;
			newNode.OnSelectEvent += OnSlotSelected;
			newNode.OnCardAddedEvent += OnCardAddedToSlot;
			m_selectableGroup.Add(newNode.Selectable);
			// The slot whose category matches m_initialSelection, Weapon by default, becomes the
			// group's initial selection.
			if(newNode.CategoryData.category == m_initialSelection) {
				m_selectableGroup.InitialSelection = newNode.Selectable;
			}
			m_slots.Add(newNode);
		}
	}

	private void Update() {
		// Selection is steered only while this panel's group is the active one, and only for
		// non-zero input.
		if(UISelectionManager.Instance.SelectableGroup == m_selectableGroup) {
			Vector2 input = InControl.InputManager.ActiveDevice.Direction;
			if(input.magnitude != 0f) {
				// Maps the direction to 0..360 degrees clockwise from up. Up (0,1) gives
				// atan2(0,-1) = 180, plus 180 = 360. Right (1,0) gives -90 + 180 = 90, and down
				// gives 180.
				float angle = Mathf.Atan2(-input.x, -input.y) * Mathf.Rad2Deg + 180;
				// With 45-degree sectors, rounding centres each sector on its slot. Up gives
				// 360/45 = 8, which wraps to slot 0 at the top, and right gives 2, the slot placed
				// at the right.
				int index = Mathf.RoundToInt(angle / (360f / m_slots.Count));
				if(index >= m_slots.Count) {
					index = 0;
				}
				UISelectionManager.Instance.SetUICameraSelectedObject(m_slots[index].Selectable);
			}
		}
    }

	/// <summary>
	/// Only selection, not deselection, refreshes the context panel, title and highlights and
	/// focuses the matching inventory category.
	/// </summary>
	private void OnSlotSelected(PaperdollSlot a_slot, bool a_selected) {
		if(a_selected) {
			SetLastExaminedSlot(a_slot, true, false);
			m_inventoryPanel.FocusCategory(a_slot.CategoryData.category);
		}
	}

	private void OnSlotClicked(PaperdollSlot a_slot) {
		m_inventoryPanel.SelectCategory(a_slot.CategoryData.category);
	}

	private void OnSlotCancelled(PaperdollSlot a_slot) {
		UIManager.Instance.InventoryPanelManager.CloseInventory();
	}

	/// <summary>
	/// A category with no slot gives null, which SelectSlot ignores.
	/// </summary>
	public void SelectCategory(InventoryCategoryData.Category a_category) {
		PaperdollSlot slot = GetSlot(a_category);
		SelectSlot(slot);
	}

	public void SelectSlot(PaperdollSlot a_slot) {
		if(a_slot != null) {
			// This panel's group is made active first so that the selection set next lands in it.
			UISelectionManager.Instance.SetSelectableGroup(m_selectableGroup, false, false);
			UISelectionManager.Instance.SetUICameraSelectedObject(a_slot.Selectable);
			SetLastExaminedSlot(a_slot, true, true);
		}
	}

	/// <summary>
	/// a_slot must not be null, because its category is read for the title. The context panel is
	/// refreshed when either flag is set, so a_force and a_setContext have the same effect here.
	/// </summary>
	public void SetLastExaminedSlot(PaperdollSlot a_slot, bool a_setContext, bool a_force = false) {
		if(a_force || a_setContext) {
			SetContext(a_slot);
		}
		foreach(PaperdollSlot slot in m_slots) {
			// Exactly one slot ends up highlighted: the one passed in.
			slot.Highlight = a_slot == slot;
		}
		UIUtils.SetLabelText(m_title, GetCategoryTitle(a_slot.CategoryData.category));
		m_lastExaminedSlot = a_slot;
	}

	private void SetContext(PaperdollSlot a_slot) {
		// Trinket and Modifier slots can hold several cards, so all of them are shown as always
		// active; other slots show only their top card as equipped.
		if(a_slot.CategoryData.category == InventoryCategoryData.Category.Trinket || a_slot.CategoryData.category == InventoryCategoryData.Category.Modifier) {
			m_contextPanel.SetCards(a_slot.Cards, InventoryCardInfo.Status.AlwaysActive, a_slot.CategoryData.type);
		} else {
			m_contextPanel.SetCard(a_slot.TopCard, InventoryCardInfo.Status.Equipped, a_slot.CategoryData.type);
		}
	}

	public PaperdollSlot GetSlot(InventoryCategoryData.Category a_category) {
		// Returns null when no slot has the category.
		return m_slots.FirstOrDefault((PaperdollSlot s) => s.CategoryData.category == a_category);
	}

	private void OnTransitionStart(Menu a_menu, bool a_showing) {
		// Clears the previous context and blocks selection until FillPaperdoll unlocks it.
		if(a_showing) {
			m_contextPanel.Clear();
			UISelectionManager.Instance.BlockSelection();
			foreach(PaperdollSlot slot in m_slots) {
				slot.Highlight = false;
			}
			TransitionHandsIn();
		} else {
			// Hiding deactivates the model immediately, at the start of the hide transition.
			m_paperdoll.gameObject.SetActive(false);
		}
    }

	private void OnTransitionsComplete(Menu a_menu, bool a_showing) {
		if(a_showing) {
			// Filling starts only after the menu's show transitions complete.
			StartCoroutine(FillPaperdoll());
		}
	}

	private IEnumerator FillPaperdoll() {
		// create containers
		foreach(PaperdollSlot slot in m_slots) {
			// Each slot gets a container on the paperdoll camera at its own local position; cards
			// land there before being equipped.
			slot.CreatePaperdollCameraContainer(m_backingLightTransform, slot.transform.localPosition);
		}

		// deal cards
		DeckManager deckManager = DeckManager.Instance;
		// upgrade cards
		if(m_upgradeCards.Count == 0) {
			// Upgrade cards are built only when m_upgradeCards is empty, which happens on the
			// first fill or after TransitionHandsOut resets it. They are built in the offscreen
			// container, moved to the Paperdoll layer and dealt into view.
			foreach(CardData cardData in ProfileManager.Instance.Profile.UpgradeCardData) {
				Card newCard = CardManager.Instance.BuildCard(cardData, m_offscreenUpgradesContainer, true);
				m_upgradeCards.Add(newCard);
				NGUITools.SetLayer(newCard.gameObject, LayerMask.NameToLayer("Paperdoll"));
				CardManager.Instance.DealCard(newCard.Container, m_upgradeContainer, newCard);
			}
		}
		// show paperdoll
		m_paperdoll.gameObject.SetActive(true);
		// Refreshes the model from the player's inventory each time the screen fills.
		m_paperdoll.UpdateEquipment();
		// stats
		while(deckManager.PlayerStatHand.Cards.Count > 0) {
			// This loop and the next two end only because DealCard moves the card out of the
			// source hand; here stat cards are taken from index 0 until the hand is empty.
			CardManager.Instance.DealCard(deckManager.PlayerStatHand, m_statContainer, deckManager.PlayerStatHand.Cards[0]);
		}
		// equipment
		while(deckManager.PlayerEquipmentHand.Cards.Count > 0) {
			// Requires every card in the equipment hand to be an EquipmentCard with a matching
			// slot; each goes to the camera container of the slot whose type equals its
			// EquipmentType.
			EquipmentCard card = deckManager.PlayerEquipmentHand.TopCard as EquipmentCard;
			PaperdollSlot slot = GetSlotByEquipmentType(card.EquipmentType);
			CardManager.Instance.DealCard(card.Container, slot.PaperdollCameraContainer, card);
		}
		// modifiers
		while(deckManager.PlayerModifierHand.Cards.Count > 0) {
			PaperdollSlot slot = GetSlot(InventoryCategoryData.Category.Modifier);
			// Every modifier card goes to the single Modifier slot's camera container.
			CardManager.Instance.DealCard(deckManager.PlayerModifierHand, slot.PaperdollCameraContainer);
		}
		// wait for cards
		yield return StartCoroutine(m_statContainer.WaitForCardTransitions());
		foreach(PaperdollSlot slot in m_slots) {
			yield return StartCoroutine(slot.PaperdollCameraContainer.WaitForCardTransitions());
		}
		// equip
		foreach(PaperdollSlot slot in m_slots) {
			CardContainer cameraContainer = slot.PaperdollCameraContainer;
			while(cameraContainer.Cards.Count > 0) {
				// Equip finds the card in this slot's camera container and deals it into the slot,
				// which removes it from the container; the loop ends once the container is empty.
				Equip(cameraContainer.TopCard);
			}
		}

		// Selection blocked in OnTransitionStart is released only here, once the cards are in
		// place.
		UISelectionManager.Instance.UnlockGroup();
		UISelectionManager.Instance.SetSelectableGroup(m_selectableGroup, true, false);
		if(OnOpen != null) {
			OnOpen();
		}
    }

	/// <summary>
	/// Cards that are neither EquipmentCard nor ModifierCard, or that have no matching slot, are
	/// ignored.
	/// </summary>
	public void Equip(Card a_card) {
		PaperdollSlot slot = null;
		if(typeof(EquipmentCard).IsAssignableFrom(a_card.GetType())) {
			EquipmentCard card = a_card as EquipmentCard;
			slot = GetSlotByEquipmentType(card.EquipmentType);
		} else if(typeof(ModifierCard).IsAssignableFrom(a_card.GetType())) {
			slot = GetSlot(InventoryCategoryData.Category.Modifier);
		}

		if(slot != null) {
			// Modifier and Trinket slots stack cards. Every other slot holds one card, so its
			// current cards are unequipped from the equipment hand and the slot is cleared before
			// the new card goes in.
			if(slot.CategoryData.category != InventoryCategoryData.Category.Modifier && slot.CategoryData.category != InventoryCategoryData.Category.Trinket) {
				foreach(Card card in slot.Cards) {
					DeckManager.Instance.PlayerEquipmentHand.Unequip(card as EquipmentCard);
				}
				slot.Clear();
			}
			float cachedAddCardDuration = slot.AddCardDuration;
			// A zero duration makes the card appear in the slot at once; the previous duration is
			// restored afterwards.
			slot.AddCardDuration = 0f;
			// During FillPaperdoll the card is already in the slot's camera container and is moved
			// from there. Otherwise a 2D copy is built in the slot and equipped in the player's
			// equipment hand.
			if(a_card.Container == slot.PaperdollCameraContainer) {
				a_card.Build(a_card.CardData, true);
				CardManager.Instance.DealCard(a_card.Container, slot);
			} else {
				Card newCard = CardManager.Instance.BuildCard2D(a_card, slot, false, a_card.CardData);
				slot.AddCard(newCard);
				DeckManager.Instance.PlayerEquipmentHand.Equip(newCard as EquipmentCard);
			}
			slot.AddCardDuration = cachedAddCardDuration;
		}
	}

	private void OnCardAddedToSlot(Card a_card) {
		// Any card added to a slot refreshes the model, so the paperdoll follows equipment
		// changes.
		m_paperdoll.UpdateEquipment();
	}

	private PaperdollSlot GetSlotByEquipmentType(System.Type a_type) {
		// Uses exact Type equality, so an EquipmentType that is a subclass of the slot type does
		// not match; returns null when nothing matches.
		return m_slots.FirstOrDefault((PaperdollSlot s) => s.CategoryData.type == a_type);
	}

	/// <summary>
	/// Unlisted categories give an empty title string.
	/// </summary>
	private string GetCategoryTitle(InventoryCategoryData.Category a_category) {
		switch(a_category) {
			case InventoryCategoryData.Category.Modifier:
                return "MENU_BLESSINGS_AND_CURSES_TITLE";
			case InventoryCategoryData.Category.Helm:
                return "MENU_HELMS_TITLE";
			case InventoryCategoryData.Category.Shield:
                return "MENU_SHIELDS_TITLE";
			case InventoryCategoryData.Category.Artifact:
                return "MENU_ARTIFACTS_TITLE";
			case InventoryCategoryData.Category.Trinket:
                return "MENU_TRINKETS_TITLE";
			case InventoryCategoryData.Category.Gloves:
                return "MENU_GLOVES_TITLE";
			case InventoryCategoryData.Category.Weapon:
                return "MENU_WEAPONS_TITLE";
			case InventoryCategoryData.Category.Armour:
                return "MENU_ARMOUR_TITLE";
			default:
				return string.Empty;
		}
	}

	private void TransitionHandsIn() {
		DeckManager deckManager = DeckManager.Instance;
		// A non-empty stat hand means the hands are in play. Their transforms are cached for
		// DetachHand to restore, and they are moved onto the paperdoll camera. FillPaperdoll
		// leaves the stat hand empty. If the screen reopens without TransitionHandsOut, such as
		// after TransitionToUpgradeMenu, the cards are pulled back from the upgrade panel and
		// offscreen containers instead.
		if(deckManager.PlayerStatHand.Cards.Count > 0) {
			deckManager.PlayerStatHand.CacheTransform();
			deckManager.PlayerEquipmentHand.CacheTransform();
			deckManager.PlayerModifierHand.CacheTransform();
			deckManager.PlayerStatHand.MoveToPaperdollCamera();
			deckManager.PlayerEquipmentHand.MoveToPaperdollCamera();
			deckManager.PlayerModifierHand.MoveToPaperdollCamera();
			deckManager.PlayerStatHand.CreatePaperdollCameraTransform();
			deckManager.PlayerEquipmentHand.CreatePaperdollCameraTransform();
			deckManager.PlayerModifierHand.CreatePaperdollCameraTransform();
			deckManager.PlayerStatHand.DetachFromUICameraTransform();
			deckManager.PlayerEquipmentHand.DetachFromUICameraTransform();
			deckManager.PlayerModifierHand.DetachFromUICameraTransform();
		} else {
			while(m_upgradeCardPanel.Container.Cards.Count > 0) { // bring back upgrade cards from the last visited shop
                CardManager.Instance.DealCard(m_upgradeCardPanel.Container, m_upgradeContainer);
			}
			while(m_offscreenUpgradesContainer.Cards.Count > 0) { // animate upgrade cards in from offscreen
                CardManager.Instance.DealCard(m_offscreenUpgradesContainer, m_upgradeContainer);
			}
			while(m_offscreenStatContainer.Cards.Count > 0) {
                CardManager.Instance.DealCard(m_offscreenStatContainer, m_statContainer);
			}
		}
	}

    public IEnumerator TransitionHandsOut() {
		DeckManager deckManager = DeckManager.Instance;
		// Selection stays blocked until every transition below finishes.
		UISelectionManager.Instance.BlockSelection();
		// reserve cards
		List<CardData> reserveData = new List<CardData>();
		// Copies every non-Trinket equipment card in the inventory panel's slots into the data for
		// the rebuilt reserve deck; cards that are not equipment are skipped.
		foreach(InventoryGroup group in m_inventoryPanel.Groups) {
			foreach(InventorySlotContainer slot in group.InventorySlots) {
				foreach(Card card in slot.Cards) {
					EquipmentCard equipmentCard = card as EquipmentCard;
					if(equipmentCard != null && equipmentCard.EquipmentType != typeof(Trinket)) {
						reserveData.Add(new CardData(card.CardData));
					}
				}
			}
		}
		// The reserve deck build is started, not awaited, so it runs alongside the card
		// transitions.
		StartCoroutine(deckManager.ReserveDeck.Build(reserveData, deckManager.ReserveDeck, false));
		// transition cards
		foreach(PaperdollSlot slot in m_slots) {
			slot.PaperdollCameraContainer.Clear();
			// Iterates backwards because dealing moves each card out of slot.Cards, which would
			// shift the remaining indices in a forward loop.
			for(int i = slot.Cards.Count - 1; i >= 0; --i) {
				Card slotCard = slot.Cards[i];
				// Modifier cards return to the modifier hand; all others return to the equipment
				// hand.
				CardContainer hand = slot.CategoryData.category != InventoryCategoryData.Category.Modifier ? deckManager.PlayerEquipmentHand : deckManager.PlayerModifierHand;
				slotCard.Build(slotCard.CardData, false);
				EquipmentCard equipmentCard = slotCard as EquipmentCard;
				if(equipmentCard != null) {
					equipmentCard.Ability = null;
				}
				float oldDuration = slot.PaperdollCameraContainer.AddCardDuration;
				// The card is placed in the slot's camera container instantly, so its deal back to
				// the hand animates from there.
				slot.PaperdollCameraContainer.AddCardDuration = 0f;
				CardManager.Instance.DealCard(slotCard.Container, slot.PaperdollCameraContainer, slotCard);
				slot.PaperdollCameraContainer.AddCardDuration = oldDuration;
				CardManager.Instance.DealCard(slotCard.Container, hand, slotCard);
			}
		}
		// Upgrade cards go offscreen and stat cards return to the stat hand, again relying on
		// DealCard to empty each source.
		while(m_upgradeContainer.Cards.Count > 0) {
			CardManager.Instance.DealCard(m_upgradeContainer, m_offscreenUpgradesContainer);
		}
		while(m_statContainer.Cards.Count > 0) {
			CardManager.Instance.DealCard(m_statContainer, deckManager.PlayerStatHand, m_statContainer.Cards[0]);
		}
		// Only the equipment, stat and upgrade transitions are awaited; the modifier hand is not.
		yield return StartCoroutine(deckManager.PlayerEquipmentHand.WaitForCardTransitions());
		yield return StartCoroutine(deckManager.PlayerStatHand.WaitForCardTransitions());
		yield return StartCoroutine(m_upgradeContainer.WaitForCardTransitions());
		// The hands are detached only after the waits, so they return to the UI camera once their
		// cards have finished moving.
		DetachHand(deckManager.PlayerStatHand);
		DetachHand(deckManager.PlayerEquipmentHand);
		DetachHand(deckManager.PlayerModifierHand);
		m_upgradeContainer.Clear();
		m_offscreenUpgradesContainer.Clear();
		// Emptying the list makes the next FillPaperdoll build the upgrade cards again.
		m_upgradeCards = new List<Card>();
		UISelectionManager.Instance.UnlockGroup();
	}

	/// <summary>
	/// Parks upgrade cards in the upgrade panel and stat cards offscreen; TransitionHandsIn brings
	/// both back when the stat hand is empty.
	/// </summary>
	public void TransitionToUpgradeMenu() {
		while(m_upgradeContainer.Cards.Count > 0) {
			CardManager.Instance.DealCard(m_upgradeContainer, m_upgradeCardPanel.Container);
		}
		while(m_statContainer.Cards.Count > 0) {
			CardManager.Instance.DealCard(m_statContainer, m_offscreenStatContainer);
		}
	}

	/// <summary>
	/// Undoes TransitionHandsIn in reverse order, ending with RestoreTransform back to the
	/// transform cached there.
	/// </summary>
	private void DetachHand(Hand a_hand) {
		a_hand.DetachFromGameCameraTransform();
		a_hand.DestroyPaperdollCameraTransform();
		a_hand.MoveToUICamera(UIManager.Instance.PaperdollCamera);
		a_hand.RestoreTransform();
	}
}
