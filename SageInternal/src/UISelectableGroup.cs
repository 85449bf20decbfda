/*
 * Groups selectables so that one focus target can hold several items. Each child is wired to
 * report to the group, which records a capped selection history and re-raises child selection as
 * its own select event. On focus, the group can restore its last or initial item. Arrow keys that
 * neither the base class nor a child handles move focus to a neighbouring group, and Back steps
 * through the history.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// UISelectableItem groups. This class is designed to automatically handle switching
/// between items in the group. Add UISelectable items to the group, and they will automatically
/// be linked with other items in the group.
/// </summary>
public class UISelectableGroup : UISelectable
{
	public delegate void OnFocusHandler(UISelectableGroup a_group, UISelectableGroup a_previousGroup, bool a_focus);

	[SerializeField] protected UISelectable m_initialSelection;
	[SerializeField] protected List<UISelectable> m_selectables = new List<UISelectable>();
	[SerializeField] private bool m_allowHoverSelect = true;
	[SerializeField] private bool m_useHistory = true;
	/// <summary>
	/// This caps both the history list and the LastSelection lookback, because only the newest
	/// entry is ever inspected.
	/// </summary>
	[SerializeField] private int m_maxHistoryLength = 10;
	
	private List<UISelectable> m_history = new List<UISelectable>();
	
	public List<UISelectable> Selectables { get { return m_selectables; } }
	public UISelectable InitialSelection { set { m_initialSelection = value; } get { return m_initialSelection; } }
	public OnFocusHandler OnFocusEvent{ get; set; }
	public bool UseHistory { set { m_useHistory = value; } get { return m_useHistory; } }
	public UISelectable LastSelection
	{
		get
		{
			// Only the newest entry is checked: if it has since left the group, the result is null
			// rather than an older entry.
			UISelectable history = m_history.Count > 0 ? m_history[m_history.Count - 1] : null;
			
			if (history != null)
			{
				if (m_selectables.Contains(history) == false)
				{
					return null;
				}
			}

			return history;
		}
	}

	public virtual bool AllowHoverSelect { get { return m_allowHoverSelect; } }


	public override bool IsSelectable 
	{
		get
		{
			// A group with no children never counts as selectable, so
			// UISelection.SetSelectableGroup ignores it.
			return base.IsSelectable && m_selectables.Count > 0;
		}
		set
		{
			base.IsSelectable = value;
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		// Serialized children are wired here, so items set in the inspector need no Add call; the
		// loop variable is UISelectable, so any serialized selectable, including a group, is wired.
		foreach(UISelectable item in m_selectables)
		{
			OnSelectableAdded(item);
		}
	}
	
	public void OnFocus(UISelectableGroup a_previousGroup, bool a_forceSelection)
	{
		if (OnFocusEvent != null)
		{
			OnFocusEvent(this, a_previousGroup, true);
		}
		
		// Without forced selection, only the focus event fires and the current selection is left
		// alone. With it, history takes priority over the initial item, and if neither is set,
		// nothing is selected.
		if (a_forceSelection)
		{
			if (m_useHistory && LastSelection != null)
			{
				Selection.SetUICameraSelectedObject(LastSelection);
			}
			else if (m_initialSelection != null)
			{
				Selection.SetUICameraSelectedObject(m_initialSelection);
			}
		}
	}
	
	public void OnUnfocus()
	{
		if (OnFocusEvent != null)
		{
			OnFocusEvent(this, null, false);
		}
	}
	
	
	private void OnSelectableAdded(UISelectable a_selectable)
	{
		// Debug is copied at add time, so changing it on the group later does not reach existing
		// children.
		a_selectable.Group = this;
		a_selectable.OnSelectEvent += OnChildSelected;
		a_selectable.OnDestroyEvent += OnChildDestroyed;
		a_selectable.debug = debug;
	}
	
	
	public void Add(UISelectable a_selectable)
	{
		Add(a_selectable, m_selectables.Count);
	}

	public virtual void Add(UISelectable a_selectable, int a_index)
	{
		// An index past the end is clamped to the end; for example, with 5 items, index 9 inserts
		// at 5.
		m_selectables.Insert(Mathf.Min(a_index, m_selectables.Count), a_selectable);
		OnSelectableAdded(a_selectable);
	}
	
	public virtual void Remove(UISelectable a_selectable)
	{
		DetachEvents(a_selectable);

		// The navigation links are cleared, but the child's Group is not reset here.
		a_selectable.selectOnUp = null;
		a_selectable.selectOnDown = null;
		a_selectable.selectOnLeft = null;
		a_selectable.selectOnRight = null;
		m_selectables.Remove(a_selectable);
	}

	public void DetachEvents(UISelectable a_selectable)
	{
		a_selectable.OnSelectEvent -= OnChildSelected;
		a_selectable.OnDestroyEvent -= OnChildDestroyed;
	}
	
	public void Clear()
	{
		// The loop runs backwards because Remove shrinks m_selectables while the loop is running.
		for (int i = m_selectables.Count - 1; i >= 0; --i)
		{
			Remove(m_selectables[i]);
		}
	}
	
	private void OnChildSelected(UISelectable a_selectable, bool a_selected)
	{
		if (a_selected)
		{
			AddToHistory(a_selectable);
		}

		if (OnSelectEvent != null)
		{
			// Listeners of the group receive the group itself as the sender, not the child that
			// changed.
			OnSelectEvent(this, a_selected);
		}
	}
	
	private void OnChildDestroyed(UISelectable a_selectable)
	{
		Remove(a_selectable);
	}

	public void AddToHistory(UISelectable a_selectable)
	{
		m_history.Add(a_selectable);
		
		// Once the cap is passed, the oldest entry is dropped; with the default of 10, the 11th
		// add removes index 0. Duplicates are kept.
		if (m_history.Count > m_maxHistoryLength)
		{
			m_history.RemoveAt(0);
		}
	}

	public void ClearHistory()
	{
		m_history.Clear();
	}
	
	public void Back()
	{
		// The entry is popped only when LastSelection is valid; otherwise the stale entry stays
		// and the initial item is selected instead.
		if (LastSelection != null)
		{
			UISelectable info = LastSelection;
			m_history.RemoveAt(m_history.Count - 1);
			Selection.SetUICameraSelectedObject(info);
		}
		else
		{
			Selection.SetUICameraSelectedObject(m_initialSelection);
		}
	}
	
	public override bool ProcessInput(KeyCode a_key)
	{
		bool processed = base.ProcessInput(a_key);

		if (!processed)
		{
			switch (a_key)
			{
			case KeyCode.LeftArrow:
				{
					// A selectable neighbour receives group focus. A non-selectable one gets the
					// key passed on so it can relay it further. The key counts as handled whenever
					// a neighbour exists.
					if (selectOnLeft != null)
					{
						if (selectOnLeft.IsSelectable)
						{
							Selection.SetSelectableGroup(selectOnLeft as UISelectableGroup, true, false);
						}
						else
						{
							selectOnLeft.ProcessInput(a_key);
						}

						processed = true;
					}
				}
				break;
			case KeyCode.RightArrow:
				{
					if (selectOnRight != null)
					{
						if (selectOnRight.IsSelectable)
						{
							Selection.SetSelectableGroup(selectOnRight as UISelectableGroup, true, false);
						}
						else
						{
							selectOnRight.ProcessInput(a_key);
						}
						
						processed = true;
					}
				}
				break;
			case KeyCode.UpArrow:
				{
					if (selectOnUp != null)
					{
						if (selectOnUp.IsSelectable)
						{
							Selection.SetSelectableGroup(selectOnUp as UISelectableGroup, true, false);
						}
						else
						{
							selectOnUp.ProcessInput(a_key);
						}
						
						processed = true;
					}
				}
				break;
			case KeyCode.DownArrow:
				{
					if (selectOnDown != null)
					{
						if (selectOnDown.IsSelectable)
						{
							Selection.SetSelectableGroup(selectOnDown as UISelectableGroup, true, false);
						}
						else
						{
							selectOnDown.ProcessInput(a_key);
						}
						
						processed = true;
					}
				}
				break;
			}
		}

		return processed;
	}
	
	/// <summary>
	/// For any child whose Group is another group, that group's handlers are removed and this
	/// group's are attached, so a child shared between groups reports here again.
	/// </summary>
	public void ReclaimChildren()
	{
		foreach(UISelectable selectable in m_selectables)
		{
			UISelectableGroup group = selectable.Group;

			if (group != this)
			{
				group.DetachEvents(selectable);
				OnSelectableAdded(selectable);
			}
		}
	}
}
