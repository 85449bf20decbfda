using UnityEngine;

/// <summary>
/// Lists the reserve equipment by category. Clicking a card inspects it; clicking the inspected
/// card equips it on the paperdoll, and what it replaces comes back to the inventory.
/// </summary>
public class InventoryPanel : MonoBehaviour
{
	public delegate void OnCardInspectedHandler(bool a_inspected);

	[SerializeField] private Menu m_menu;
	[SerializeField] private PaperdollPanel m_paperdollPanel;
	[SerializeField] private InventoryGroup[] m_groups;
	[SerializeField] private InventoryInspectContainer m_inspectContainer;

	private InventoryGroup m_focusedGroup;

	public InventoryGroup[] Groups { get { return m_groups; } }
	public OnCardInspectedHandler OnCardInspectedEvent { get; set; }

	private void Start()
	{
		m_menu.OnTransitionStart += OnTransitionStart;
		foreach (InventoryGroup group in m_groups)
		{
			foreach (InventorySlotContainer slot in group.InventorySlots)
			{
				slot.CardClickAction = Inspect;
				slot.CardCancelAction = OnCardCancelled;
			}
		}
		m_inspectContainer.CardClickAction = Equip;
		m_inspectContainer.CardCancelAction = Uninspect;
	}

	/// <summary>
	/// Shows only the category's group, without moving the selection.
	/// </summary>
	public void FocusCategory(InventoryCategoryData.Category a_category)
	{
		foreach (InventoryGroup group in m_groups)
		{
			group.gameObject.SetActive(group.Category == a_category);
			if (group.Category == a_category)
			{
				m_focusedGroup = group;
			}
		}
	}

	/// <summary>
	/// Moves the selection into the category's group; an empty group keeps it on the paperdoll.
	/// </summary>
	public void SelectCategory(InventoryCategoryData.Category a_category)
	{
		FocusCategory(a_category);
		foreach (InventorySlotContainer slot in m_focusedGroup.InventorySlots)
		{
			if (slot.Cards.Count > 0)
			{
				UISelectionManager.Instance.SetSelectableGroup(m_focusedGroup.SelectableGroup, true, false);
				return;
			}
		}
	}

	/// <summary>
	/// A full stat hand means the inventory is being opened rather than returned to from the
	/// upgrade menu, so only then is the panel rebuilt from the reserve deck. Every group is
	/// active while it is filled; the paperdoll's first selection focuses one again.
	/// </summary>
	private void OnTransitionStart(Menu a_menu, bool a_showing)
	{
		if (a_showing && DeckManager.Instance.PlayerStatHand.Cards.Count > 0)
		{
			foreach (InventoryGroup group in m_groups)
			{
				group.gameObject.SetActive(true);
				foreach (InventorySlotContainer slot in group.InventorySlots)
				{
					slot.Clear();
				}
			}
			foreach (Card card in DeckManager.Instance.ReserveDeck.Cards)
			{
				AddCard(card);
			}
		}
	}

	/// <summary>
	/// Copies the card into the first empty slot of its category's group, or the last slot when
	/// all are full.
	/// </summary>
	private void AddCard(Card a_card)
	{
		EquipmentCard equipmentCard = a_card as EquipmentCard;
		foreach (InventoryGroup group in m_groups)
		{
			if (m_paperdollPanel.GetSlot(group.Category).CategoryData.type == equipmentCard.EquipmentType)
			{
				InventorySlotContainer target = group.InventorySlots[group.InventorySlots.Length - 1];
				foreach (InventorySlotContainer slot in group.InventorySlots)
				{
					if (slot.Cards.Count == 0)
					{
						target = slot;
						break;
					}
				}
				CardManager.Instance.BuildCard2D(a_card, target, true, a_card.CardData);
				return;
			}
		}
	}

	private void Inspect(Card a_card)
	{
		CardManager.Instance.DealCard(a_card.Container, m_inspectContainer, a_card);
		UISelectionManager.Instance.SetSelectableGroup(m_inspectContainer.SelectableGroup, true, false);
		RaiseCardInspected(true);
	}

	private void Uninspect(Card a_card)
	{
		a_card.Back();
		UISelectionManager.Instance.SetSelectableGroup(m_focusedGroup.SelectableGroup, true, false);
		RaiseCardInspected(false);
	}

	/// <summary>
	/// Single-card slots give their card back to the inventory before the paperdoll replaces it;
	/// trinkets stack, so nothing comes back for them.
	/// </summary>
	private void Equip(Card a_card)
	{
		PaperdollSlot slot = m_paperdollPanel.GetSlot(m_focusedGroup.Category);
		if (m_focusedGroup.Category != InventoryCategoryData.Category.Trinket)
		{
			foreach (Card card in slot.Cards)
			{
				AddCard(card);
			}
		}
		m_paperdollPanel.Equip(a_card);
		m_inspectContainer.DestroyCard(a_card);
		m_paperdollPanel.SelectSlot(slot);
		RaiseCardInspected(false);
	}

	private void OnCardCancelled(Card a_card)
	{
		m_paperdollPanel.SelectCategory(m_focusedGroup.Category);
	}

	private void RaiseCardInspected(bool a_inspected)
	{
		if (OnCardInspectedEvent != null)
		{
			OnCardInspectedEvent(a_inspected);
		}
	}
}
