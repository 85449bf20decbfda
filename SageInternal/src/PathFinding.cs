/*
 * SimplePathFinder gathers path nodes from a transform hierarchy, and FindNodes must run before
 * FindPath. FindPath clears every node's parent, then builds a SimplePath. SimplePath walks
 * greedily from the origin: at each step it scores the four orthogonal neighbours found by grid
 * position and moves to the cheapest one not yet visited. It stops at the target or at a dead end,
 * then follows parent links back from the target. Search state lives on the shared node
 * components, so searches overwrite each other's values.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A simple pathfinding implementation from the following article: http://www.raywenderlich.com/4946/introduction-to-a-pathfinding
/// </summary>
public class SimplePathFinder : MonoBehaviour
{
	private SimplePathNode[] m_nodes;

	public void FindNodes(Transform a_transform)
	{
		List<SimplePathNode> nodes = new List<SimplePathNode>();
		FindNodes(a_transform, nodes);
		m_nodes = nodes.ToArray();
	}

	/// <summary>
	/// Descent stops at the first node on each branch, so nodes nested beneath another node are not
	/// collected.
	/// </summary>
	private void FindNodes(Transform a_transform, List<SimplePathNode> a_nodes)
	{
		SimplePathNode node = a_transform.GetComponent<SimplePathNode>();
		if(node != null)
		{
			a_nodes.Add(node);
		}
		else
		{
			foreach(Transform child in a_transform)
			{
				FindNodes(child, a_nodes);
			}
		}
	}

	public List<SimplePathNode> FindPath(SimplePathNode a_origin, SimplePathNode a_target)
	{
		// Clearing parents keeps links left by an earlier search out of this path's trace.
		ResetNodes();

		// Build path
		SimplePath path = new SimplePath(a_origin, a_target, m_nodes);
		return path.Path;
	}

	private void ResetNodes()
	{
		foreach(SimplePathNode node in m_nodes)
		{
			node.Parent = null;
		}
	}
}

/// <summary>
/// Simple pathfinding structure
/// </summary>
public class SimplePath
{
	private SimplePathNode[] m_grid;
	private SimplePathNode m_target = null;
	private List<SimplePathNode> m_openList = new List<SimplePathNode>();
	private List<SimplePathNode> m_closedList = new List<SimplePathNode>();
	/// <summary>
	/// Fixed cost per orthogonal move.
	/// </summary>
	private int m_gCost = 1;
	private List<SimplePathNode> m_path = new List<SimplePathNode>();

	public SimplePath(SimplePathNode a_origin, SimplePathNode a_target, SimplePathNode[] a_grid)
	{
		m_grid = a_grid;
		m_target = a_target;

		AddToClosedList(a_origin);
		
		// The list starts with the target, and TracePath appends parents, so the result runs from
		// the target back toward the origin. If the target never received a parent, the list holds
		// only the target.
		m_path.Add(m_target);
		TracePath(m_target);
	}

	public List<SimplePathNode> Path { get { return m_path; } }

	private void AddToClosedList(SimplePathNode a_node)
	{
		m_closedList.Add(a_node);

		if (a_node != m_target)
		{
			List<SimplePathNode> adjacentNodes = new List<SimplePathNode>();
			adjacentNodes.Add(GetNode(new Vector2(a_node.GridPosition.x, a_node.GridPosition.y - 1)));
			adjacentNodes.Add(GetNode(new Vector2(a_node.GridPosition.x, a_node.GridPosition.y + 1)));
			adjacentNodes.Add(GetNode(new Vector2(a_node.GridPosition.x - 1, a_node.GridPosition.y)));
			adjacentNodes.Add(GetNode(new Vector2(a_node.GridPosition.x + 1, a_node.GridPosition.y)));

			// Iterating backwards lets RemoveAt drop off-grid (null) and already visited
			// neighbours without skipping entries.
			for (int index = adjacentNodes.Count - 1; index >= 0; index--)
			{
				SimplePathNode node = adjacentNodes[index];
				if (node == null || m_closedList.Contains(node))
				{
					adjacentNodes.RemoveAt(index);
				}
				else
				{
					ExamineAdjacentNode(node, a_node);
				}
			}

			SimplePathNode lowestFScore = null;
			foreach (SimplePathNode node in adjacentNodes)
			{
				// Only this node's own remaining neighbours compete, not the whole open list. With
				// `<=`, ties go to the later entry, for example x+1 over x-1 when both have F = 3.
				if (lowestFScore == null || node.FScore <= lowestFScore.FScore)
				{
					lowestFScore = node;
				}
			}

			// No unvisited neighbour means a dead end, and the search stops there.
			if (lowestFScore != null)
			{
				m_openList.Remove(lowestFScore);
				AddToClosedList(lowestFScore);
			}
		}
	}

	private void ExamineAdjacentNode(SimplePathNode a_node, SimplePathNode a_parent)
	{
		if (!m_openList.Contains(a_node))
		{
			AddToOpenList(a_node, a_parent);
		}
		else
		{
			// Example: parent GCost 2 gives a candidate cost of 3, and the node is re-parented
			// only if its current GCost exceeds 3.
			int gCost = a_parent.GCost + m_gCost;
			if (gCost < a_node.GCost)
			{
				// Use current path
				SetParent(a_node, a_parent);
			}
		}
	}

	private void AddToOpenList(SimplePathNode a_node, SimplePathNode a_parent)
	{
		SetParent(a_node, a_parent);
		m_openList.Add(a_node);
	}

	private void SetParent(SimplePathNode a_node, SimplePathNode a_parent)
	{
		a_node.Parent = a_parent;
		a_node.GCost = a_parent.GCost + m_gCost;
		// The heuristic is squared grid distance. Example: target (3,1) and node (0,0) give 9 + 1
		// = 10.
		a_node.HScore = Mathf.CeilToInt(((Vector2)m_target.GridPosition - a_node.GridPosition).sqrMagnitude);
	}

	private SimplePathNode GetNode(Vector2 a_gridPosition)
	{
		return m_grid.FirstOrDefault(n => n.GridPosition == a_gridPosition);
	}

	private void TracePath(SimplePathNode a_node)
	{
		// Recursion depth equals the number of parent links from the target.
		if(a_node.Parent != null)
		{
			m_path.Add(a_node.Parent);
			TracePath(a_node.Parent);
		}
	}
}

/// <summary>
/// Path node used by the <c>SimplePathFinder</c>
/// </summary>
public class SimplePathNode : MonoBehaviour
{
	[SerializeField]
	private Vector2 m_gridPosition = Vector2.zero;
	/// <summary>
	/// Parent, GCost and HScore are written by SimplePath during a search and persist on the
	/// component between searches.
	/// </summary>
	private SimplePathNode m_parent = null;
	private int m_gCost = 0;
	private int m_hScore = 0;

	public Vector2 GridPosition { get { return m_gridPosition; } set { m_gridPosition = value; } }
	public SimplePathNode Parent { get { return m_parent; } set { m_parent = value; } }
	public int GCost { get { return m_gCost; } set { m_gCost = value; } }
	public int HScore { get { return m_hScore; } set { m_hScore = value; } }
	public int FScore { get { return m_gCost + m_hScore; } }
}
