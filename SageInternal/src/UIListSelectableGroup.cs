/*
 * Chains selectables into one line, linking each item to the items before and after it on the axis
 * set by m_direction and leaving the other axis untouched. Add relinks only around the inserted
 * item, Remove relinks the whole list, and both keep the initial selection on the first item.
 * ResetSelectables rebuilds the group from a new list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIListSelectableGroup : UISelectableGroup
{
	private enum Direction { Horizontal, Vertical }
	
	[SerializeField]
	private Direction m_direction = Direction.Horizontal;
	
    public override void Add(UISelectable a_selectable, int a_index)
    {
        base.Add(a_selectable, a_index);
		
		// Min clamps an index past the end to the last item. Linking the new item also rewrites
		// both neighbours' back links, so inserting X at 1 into A,B gives A right to X and X right
		// to B.
		SetSelectable(Mathf.Min(a_index, m_selectables.Count - 1));
		
		// Only the first item added becomes the initial selection.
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
		UISelectable current = m_selectables[a_index];
		
    	// < || ^
    	if(a_index > 0)
    	{
			UISelectable previous = m_selectables[a_index - 1];
			
    		if(m_direction == Direction.Horizontal)
    		{
	    		current.selectOnLeft = previous;
	    		previous.selectOnRight = current;
    		}
    		else if(m_direction == Direction.Vertical)
    		{
	    		current.selectOnUp = previous;
	    		previous.selectOnDown = current;
    		}
    	}
    	else
        {
    		if(m_direction == Direction.Horizontal)
    		{
	        	current.selectOnLeft = null;
    		}
    		else if(m_direction == Direction.Vertical)
    		{
	        	current.selectOnUp = null;
    		}
        }
    	
    	// > || v
    	if(a_index < m_selectables.Count - 1)
    	{
	    	UISelectable next = m_selectables[a_index + 1];
	    	
    		if(m_direction == Direction.Horizontal)
    		{
	    		current.selectOnRight = next;
	    		next.selectOnLeft = current;
    		}
    		else if(m_direction == Direction.Vertical)
    		{
	    		current.selectOnDown = next;
	    		next.selectOnUp = current;
    		}
    	}
    	else
    	{
    		if(m_direction == Direction.Horizontal)
    		{
	    		current.selectOnRight = null;
			}
			else if(m_direction == Direction.Vertical)
			{
	    		current.selectOnDown = null;
    		}
    	}
    }
    
    /// <summary>
    /// Clears the group, then appends each item in list order through the base group's
    /// single-argument Add.
    /// </summary>
    public void ResetSelectables(List<UISelectable> a_newSelectables)
    {
    	Clear();
    	
    	for(int i = 0; i < a_newSelectables.Count; i++)
		{
			Add(a_newSelectables[i]);
		}
    }
}
