using UnityEngine;

/// <summary>
/// One category of the inventory panel: its slot containers, clipped by the group's scroll panel,
/// and the selectable group that holds the slots.
/// </summary>
public class InventoryGroup : MonoBehaviour
{
	[SerializeField] private InventoryCategoryData.Category m_category;
	[SerializeField] private UIPanel m_clippingPanel;
	[SerializeField] private UISelectableGroup m_selectableGroup;
	[SerializeField] private InventorySlotContainer[] m_inventorySlots;

	public InventoryCategoryData.Category Category { get { return m_category; } }
	public UISelectableGroup SelectableGroup { get { return m_selectableGroup; } }
	public InventorySlotContainer[] InventorySlots { get { return m_inventorySlots; } }

	private void Start()
	{
		foreach (InventorySlotContainer slot in m_inventorySlots)
		{
			slot.ClippingPanel = m_clippingPanel;
		}
	}
}
