using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Connects a <c>MapLayoutSlot</c> to the <c>MapLayout</c>.
/// </summary>
public class MapLayoutNode : MonoBehaviour
{
	/// <summary>
	/// Category is a flags enum, so a node may allow several categories; zero means none.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	private MapLayoutSlot.Category m_allowedCategories = 0;
	[SerializeField]
	[HideInInspector]
	private Vector2 m_gridPosition = Vector2.zero;
	[SerializeField]
	private float m_gizmoRadius = 90f;

	/// <summary>
	/// Gets and sets the allowed categories
	/// </summary>
	public MapLayoutSlot.Category AllowedCategories { get { return m_allowedCategories; } set { m_allowedCategories = value; } }
	/// <summary>
	/// Gets and sets the grid position
	/// </summary>
	public Vector2 GridPosition { get { return m_gridPosition; } set { m_gridPosition = value; } }

	/// <summary>
	/// Creates a <c>MapLayoutSlot</c> and links it to this node
	/// </summary>
	/// <param name="a_slotPrefab">The prefab to use when creating the slot</param>
	/// <returns>The layout slot created</returns>
	public MapLayoutSlot CreateSlot(MapLayoutSlot a_slotPrefab)
	{
		MapLayoutSlot slot = Instantiate(a_slotPrefab) as MapLayoutSlot;
		slot.name = "MapLayoutSlot (" + m_gridPosition.x + ", " + m_gridPosition.y + ")";

		// The slot takes the node's transform exactly, so its place comes from the node rather
		// than from grid maths.
		slot.transform.parent = transform;
		slot.transform.localPosition = Vector3.zero;
		slot.transform.localRotation = Quaternion.identity;
		slot.transform.localScale = Vector3.one;

		slot.AllowedCategories = m_allowedCategories;
		slot.GridPosition = m_gridPosition;

		return slot;
	}

	/// <summary>
	/// Show allowed categories as gizmo icons
	/// </summary>
	private void OnDrawGizmos()
	{
		// Only drawn in the editor when not playing.
		if (!Application.isPlaying)
		{
			List<string> icons = new List<string>();
			foreach (MapLayoutSlot.Category category in System.Enum.GetValues(typeof(MapLayoutSlot.Category)))
			{
				// A category is shown only when all of its bits are set in the mask.
				if ((m_allowedCategories & category) == category)
				{
					icons.Add(GetCategoryIcon(category));
				}
			}

			for (int i = 0; i < icons.Count; i++)
			{
				// Icons are spaced evenly on a circle: with three icons they sit 120 degrees apart
				// at m_gizmoRadius from the node.
				float radians = 2 * Mathf.PI * i / icons.Count;
				float x = transform.position.x + m_gizmoRadius * Mathf.Cos(radians);
				float z = transform.position.z + m_gizmoRadius * Mathf.Sin(radians);
				Vector3 position = new Vector3(x, transform.position.y, z);

				Gizmos.DrawIcon(position, icons[i], false);
			}
		}
	}

	/// <summary>
	/// Find the gizmo icon associated with the category
	/// </summary>
	/// <param name="a_category">The allowed category</param>
	/// <returns>The texture to use</returns>
	private string GetCategoryIcon(MapLayoutSlot.Category a_category)
	{
		// A category without a case here yields an empty icon name.
		string icon = string.Empty;

		switch (a_category)
		{
			case MapLayoutSlot.Category.Default:
				icon = "cards.png";
				break;
			case MapLayoutSlot.Category.Stairs:
				icon = "stair.png";
				break;
			case MapLayoutSlot.Category.Boss:
				icon = "boss.png";
				break;
		}

		return icon;
	}
}
