/*
 * Lays selectables out in a grid filled row by row, linking each item's up, down, left and right
 * neighbours from its list index. Add and Remove let the base group change the list, then relink
 * every item and update the initial selection. Columns and Rows are not applied to items already
 * added, so they need to be set first. GetGridPos turns an index back into a column and row.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGridSelectableGroup : UISelectableGroup
{
	/// <summary>
	/// Both default to 1, so an unconfigured group links items as a single vertical column.
	/// </summary>
	private int m_columns = 1;
	private int m_rows = 1;
		
	public int Columns
	{
		get { return m_columns; }
		set { m_columns = value; }
	}
	
	public int Rows
	{
		get { return m_rows; }
		set { m_rows = value; }
	}
	
    public override void Add(UISelectable a_selectable, int a_index)
    {
        base.Add(a_selectable, a_index);
		
		// Every item is relinked, so items after an insert point pick up their new neighbours.
		for(int i = 0; i < m_selectables.Count; i++)
		{
			SetSelectable(i);
		}
		
		// The first item added becomes the initial selection; later adds, even at index 0, leave
		// it alone.
		if(m_selectables.Count == 1)
		{
			m_initialSelection = m_selectables[0];
		}
    }
    
	public override void Remove(UISelectable a_selectable)
	{
		base.Remove(a_selectable);
		
		for(int i = 0; i < m_selectables.Count; i++)
		{
			SetSelectable(i);
		}	
		
		// After a removal, the first remaining item becomes the initial selection, or null when
		// the group is empty.
		if(m_selectables.Count > 0)
		{
			m_initialSelection = m_selectables[0];
		}
		else 
		{
			m_initialSelection = null;
		}
	}
    
    private void SetSelectable(int a_index)
    {
		UISelectable selectable = m_selectables[a_index];
    	
    	//left
    	if(a_index % m_columns > 0 && a_index - 1 >= 0)
    	{
	    	UISelectable left = m_selectables[a_index - 1];
	    	if(left != null)
	    	{
	    		selectable.selectOnLeft = left;
		    	left.selectOnRight = selectable;
	    	}
    	}
    	else
    	{
	       	selectable.selectOnLeft = null;
    	}
    	
    	//right
    	if(a_index % m_columns < m_columns - 1 && a_index + 1 < m_selectables.Count)
    	{
	    	UISelectable right = m_selectables[a_index + 1];
	    	if(right != null)
	    	{
	    		selectable.selectOnRight = right;
	    		right.selectOnLeft = selectable;
	    	}
    	}
    	else
    	{
    		selectable.selectOnRight = null;
    	}
    	
    	// Row of the item in the whole grid, so every item below the first row links upward.
    	int row = a_index / m_columns;
    	
    	//up
		if(row > 0 && a_index - m_columns >= 0)
		{
			UISelectable up = m_selectables[a_index - m_columns];
	    	if(up != null)
	    	{
		    	selectable.selectOnUp = up;
		    	up.selectOnDown = selectable;
	    	}
		}
		else
		{
	    	selectable.selectOnUp = null;
		}
		
		//down
		if(row < m_rows && a_index + m_columns < m_selectables.Count)
		{	
	    	UISelectable down = m_selectables[a_index + m_columns];
	    	if(down != null)
	    	{
	    		selectable.selectOnDown = down;
		    	down.selectOnUp = selectable;
	    	}
		}
		else
		{
	    	selectable.selectOnDown = null;
		}
    }
    
    /// <summary>
    /// Column is returned as x and row as y. For example, index 7 with 3 columns gives 7 % 3 = 1
    /// and floor(7 / 3) = 2, so (1, 2).
    /// </summary>
    public Vector2 GetGridPos(UISelectable a_selectable)
	{
		int index = m_selectables.IndexOf(a_selectable);
		
		int x = index % m_columns;
		int y = Mathf.FloorToInt(index / (float)m_columns);
		
		return new Vector2(x, y);
	}
}
