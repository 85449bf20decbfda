/*
 * Builds a grid of nodes and slots as children of this transform, centred on its local origin in
 * the XZ plane. Slots are created either straight from a grid position or from a node. A
 * node-built slot becomes the entry or player-start slot when that node was assigned beforehand.
 * LinkSlots must run after the slots exist, because it wires each slot's navigation to its
 * orthogonal neighbours. LastSelectedSlot falls back to the player start, and the player start
 * falls back to the entry.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Defines a grid of node and/or slot objects
/// </summary>
public class MapLayout : MonoBehaviour
{
	[SerializeField]
	private MapLayoutNode m_nodePrefab = null;
	[SerializeField]
	private MapLayoutSlot m_slotPrefab = null;
	[SerializeField]
	private Vector2 m_gridSize = Vector2.zero;
	[SerializeField]
	private Vector2 m_gridSpacing = Vector2.zero;
	[SerializeField]
	private List<MapLayoutNode> m_nodes = new List<MapLayoutNode>();
	/// <summary>
	/// Unlike m_nodes this list is not serialized, so it holds only slots created through
	/// CreateSlot since the object loaded.
	/// </summary>
	private List<MapLayoutSlot> m_slots = new List<MapLayoutSlot>();
	[SerializeField]
	private MapLayoutNode m_entryNode = null;
	[SerializeField]
	private MapLayoutNode m_playerStartNode = null;
	private MapLayoutSlot m_entry = null;
	private MapLayoutSlot m_playerStartPosition = null;
	private MapLayoutSlot m_lastSelectedSlot = null;
	private MapLayoutSlot m_previousSlot = null;

	public Vector2 GridSize { get { return m_gridSize; } }
	public List<MapLayoutNode> Nodes { get { return m_nodes; } }
	public List<MapLayoutSlot> Slots { get { return m_slots; } }
	public List<MapLayoutNode> FilledNodes
	{
		// AllowedCategories is a flag set, so a node counts as filled when any category bit is
		// set; Category.None (0) is excluded.
		get { return m_nodes.Where(s => s.AllowedCategories != 0).ToList(); }
	}
	public MapLayoutSlot Entry { get { return m_entry; } }
	public MapLayoutSlot PlayerStartPosition { get { return m_playerStartPosition != null ? m_playerStartPosition : m_entry; } }
	public MapLayoutNode EntryNode { get { return m_entryNode; } set { m_entryNode = value; } }
	public MapLayoutNode PlayerStartNode { get { return m_playerStartNode; } set { m_playerStartNode = value; } }
	/// <summary>
	/// Lookup chain: last selected, then player start, then entry. Assigning null restores the
	/// fallback.
	/// </summary>
	public MapLayoutSlot LastSelectedSlot { get { return m_lastSelectedSlot != null ? m_lastSelectedSlot : PlayerStartPosition; } set { m_lastSelectedSlot = value; } }
	public MapLayoutSlot PreviousSlot { get { return m_previousSlot; } set { m_previousSlot = value; } }

	public MapLayoutNode CreateNode(Vector2 a_gridPosition)
	{
		MapLayoutNode node = Instantiate(m_nodePrefab) as MapLayoutNode;
		node.gameObject.name = "MapLayoutNode (" + a_gridPosition.x + ", " + a_gridPosition.y + ")";
		node.transform.parent = transform;

		// Cell step is slot size plus spacing, and the slot prefab's size is used for nodes too.
		// Example: 5 columns, size 100, spacing 20 gives a step of 120 and left = -240, so columns
		// 0..4 land at -240..240 around the origin.
		float left = -(m_slotPrefab.Size.x + m_gridSpacing.x) * ((m_gridSize.x - 1) / 2f);
		float up = (m_slotPrefab.Size.y + m_gridSpacing.y) * ((m_gridSize.y - 1) / 2f);
		float localX = a_gridPosition.x * (m_slotPrefab.Size.x + m_gridSpacing.x);
		float localY = a_gridPosition.y * (m_slotPrefab.Size.y + m_gridSpacing.y);
		// Grid y maps to negative local z, so row 0 sits furthest along +z and larger rows move
		// toward -z.
		node.transform.localPosition = new Vector3(left + localX, 0, up - localY);

		node.GridPosition = new Vector2(a_gridPosition.x, a_gridPosition.y);
		m_nodes.Add(node);
		return node;
	}

	public MapLayoutSlot CreateSlot(Vector2 a_gridPosition)
	{
		MapLayoutSlot slot = Instantiate(m_slotPrefab) as MapLayoutSlot;
		slot.gameObject.name = "MapLayoutSlot (" + a_gridPosition.x + ", " + a_gridPosition.y + ")";
		slot.transform.parent = transform;

		float left = -(m_slotPrefab.Size.x + m_gridSpacing.x) * ((m_gridSize.x - 1) / 2f);
		float up = (m_slotPrefab.Size.y + m_gridSpacing.y) * ((m_gridSize.y - 1) / 2f);
		float localX = a_gridPosition.x * (m_slotPrefab.Size.x + m_gridSpacing.x);
		float localY = a_gridPosition.y * (m_slotPrefab.Size.y + m_gridSpacing.y);
		slot.transform.localPosition = new Vector3(left + localX, 0, up - localY);

		slot.GridPosition = new Vector2(a_gridPosition.x, a_gridPosition.y);
		m_slots.Add(slot);
		return slot;
	}

	/// <summary>
	/// The slot is parented under the node at the node's own position. It becomes the entry or
	/// start slot only if EntryNode or PlayerStartNode was set to this node before the call.
	/// </summary>
	public MapLayoutSlot CreateSlot(MapLayoutNode a_node)
	{
		MapLayoutSlot slot = a_node.CreateSlot(m_slotPrefab);

		if(m_entryNode == a_node)
		{
			m_entry = slot;
		}
		if(m_playerStartNode == a_node)
		{
			m_playerStartPosition = slot;
		}

		m_slots.Add(slot);
		return slot;
	}

	public void LinkSlots()
	{
		foreach (MapLayoutSlot slot in m_slots)
		{
			UISelectable slotSelectable = slot.Selectable;

			// "Up" is grid y minus one, which matches row 0 being drawn at the top. A missing
			// neighbour leaves that direction's existing link untouched.
			MapLayoutSlot left = GetSlot(slot.GridPosition - Vector2.right);
			if (left != null)
			{
				slotSelectable.selectOnLeft = left.Selectable;
			}

			MapLayoutSlot right = GetSlot(slot.GridPosition + Vector2.right);
			if (right != null)
			{
				slotSelectable.selectOnRight = right.Selectable;
			}

			MapLayoutSlot up = GetSlot(slot.GridPosition - Vector2.up);
			if (up != null)
			{
				slotSelectable.selectOnUp = up.Selectable;
			}

			MapLayoutSlot down = GetSlot(slot.GridPosition + Vector2.up);
			if (down != null)
			{
				slotSelectable.selectOnDown = down.Selectable;
			}
		}
	}

	public MapLayoutSlot GetSlot(Vector2 a_gridPosition)
	{
		// Linear search comparing exact float components. It returns the first match if positions
		// repeat and null when nothing matches, so LinkSlots costs quadratic time in the slot
		// count.
		return m_slots.FirstOrDefault(s => s.GridPosition.x == a_gridPosition.x && s.GridPosition.y == a_gridPosition.y);
	}
}
