using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// UISelection. This manages the selection state and history for a specific category.
/// </summary>
public class UISelection : MonoBehaviour
{
	public enum Category
	{
		Primary,
		Secondary,
		Dialogue
	}

	[SerializeField] private UISelectableGroup m_selectionBlockerGroup = null;

	private UISelectable m_selectedObject;
	private UISelectableGroup m_selectedGroup;

	private UISelectableGroup m_lockedGroup;
	private UISelectable m_lockedSelectedObject;
	[SerializeField] private int m_maxHistoryLength = 10;
	
	private List<UISelectableGroup> m_history = new List<UISelectableGroup>();
	
	/// <summary>
	/// Layers are ordered Primary, Secondary, Dialogue; a layer is valid only when every later
	/// layer has no group and no object, so an open dialogue overrides the others.
	/// </summary>
	public bool IsValid
	{
		get
		{
			bool isValid = true;
			
			Array categories = Enum.GetValues(typeof(Category));
			int myId = (int)UISelectionManager.GetCategory(this);
			
			// find the first 'empty' selection that is a higher index than us.  
			// If all selections higher index than us are empty, we are valid
			for (int i = myId + 1; i < categories.Length; ++i)
			{
				Category category = (Category)categories.GetValue(i);
				UISelection UISelection = UISelectionManager.GetSelection(category);

				// I am not valid if there is an object in a higher index category
				if (UISelection.SelectableGroup != null || UISelection.SelectedObject != null)
				{
					isValid = false;
					break;
				}
			}
			
			return isValid;
		}
	}
	
	public UISelectableGroup SelectableGroup { get { return m_selectedGroup; } }
	public UISelectable SelectedObject 
	{
		// While an object is locked, assignments are ignored. Deselect is sent before select, and
		// the group follows the new object's group.
		set
		{
			// only set the selected object if it's not locked.
			if (m_lockedSelectedObject == null)
			{
				if (m_selectedObject != value)
				{
					if (m_selectedObject != null)
					{
						m_selectedObject.OnSelectInternal(false);
					}
					
					m_selectedObject = value;
					
					if (m_selectedObject != null)
					{
						m_selectedObject.OnSelectInternal(true);
						
						if (m_selectedGroup != m_selectedObject.Group)
						{
							SetSelectableGroup(m_selectedObject.Group, false, false);
						}
					}
				}
			}
		}
		
		get{ return m_selectedObject; }
	}
	
	public UISelectableGroup LockedGroup { get { return m_lockedGroup; } }
	public UISelectable LockedObject { get { return m_lockedSelectedObject; } }
	
	private void Start()
	{
		Game.Instance.OnGameStateEntered += OnGameStateEntered;

		// clear the selection state from the last scene.
		SetUICameraSelectedObject(null);
	}

	/// <summary>
	/// Nothing changes while a group is locked, and a non-empty group must be selectable. The old
	/// group is pushed to history once, skipping a repeat of the top entry.
	/// </summary>
	public void SetSelectableGroup(UISelectableGroup a_group, bool a_forceSelection = true, bool a_lock = false)
	{
		if (m_lockedGroup == null)
		{
			if (a_group == null || a_group.IsSelectable)
			{
				UISelectableGroup oldGroup = m_selectedGroup;
				
				if (oldGroup != null && oldGroup != a_group)
				{
					// add history to the old selectablegroup before setting the new one.
					if (m_history.Count == 0 || oldGroup != m_history[m_history.Count - 1])
					{
						AddToHistory(oldGroup);
					}
				}
				
				m_selectedGroup = a_group;
				
				if (m_selectedGroup != null)
				{
					if (oldGroup != null)
					{
						oldGroup.OnUnfocus();
					}
					
					m_selectedGroup.OnFocus(oldGroup, a_forceSelection);
				}
				else
				{
					// redundant, but needed to clear locked object.
					m_selectedObject = null;
					
					// if i'm not primary, then set the selection to the closest primary ui object
					if (UISelectionManager.Primary != this)
					{
						Array categories = Enum.GetValues(typeof(Category));
						GameObject selectedObject = null;
						int myId = (int)UISelectionManager.GetCategory(this);
						
						// find the closest selection that is a lower index to us
						for (int i = myId - 1; i >= 0; --i)
						{
							Category category = (Category)categories.GetValue(i);
							UISelection UISelection = UISelectionManager.GetSelection(category);
							
							if (UISelection.SelectedObject != null)
							{
								selectedObject = UISelection.SelectedObject.gameObject;
								break;
							}
						}
						
						// A higher layer going empty hands camera focus to the nearest lower layer
						// that still has an object, or clears it when none does.
						UICamera.selectedObject = selectedObject;
					}
					else if (a_forceSelection)
					{
						SetUICameraSelectedObject(null);
					}
				}
				
				if (a_lock)
				{
					m_lockedGroup = m_selectedGroup;
				}
			}
		}
	}
	
	private void AddToHistory(UISelectableGroup a_selectableGroup)
	{
		m_history.Add(a_selectableGroup);
		
		if (m_history.Count > m_maxHistoryLength)
		{
			m_history.RemoveAt(0);
		}
	}
	
	/// <summary>
	/// The topmost layer drives UICamera directly, and only for an object in the current group or
	/// when no group is set; covered layers only record their selection.
	/// </summary>
	public void SetUICameraSelectedObject(UISelectable a_selectable)
	{
		if (a_selectable != null)
		{
			if (IsValid)
			{
				if (m_lockedSelectedObject == null)
				{
					// always set the uicamera object if:
					// 1) there isn't a group set
					// 2) the group's same as the selected object
					if (m_selectedGroup == null || m_selectedGroup == a_selectable.Group)
					{
						UICamera.selectedObject = a_selectable.gameObject;
					}
				}
			}
			else
			{
				SelectedObject = a_selectable;
			}
		}
		else if (IsValid)
		{
			UICamera.selectedObject = null;
		}
		else
		{
			SelectedObject = null;
		}
	}
	
	public void Back()
	{
		Back(false);
	}
	
	/// <summary>
	/// Pops the previous group and refocuses it with forced selection; an empty history does
	/// nothing.
	/// </summary>
	public void Back(bool a_lock)
	{
		if (m_history.Count > 0)
		{
			UISelectableGroup selectableGroup = m_history[m_history.Count - 1];
			
			m_history.RemoveAt(m_history.Count - 1);
			int historyCount = m_history.Count;
			
			SetSelectableGroup(selectableGroup, true, a_lock);
			
			// going back must not record the group being left.
			if (m_history.Count > historyCount)
			{
				m_history.RemoveAt(m_history.Count - 1);
			}
		}
	}
	
	public void UnlockGroup()
	{
		m_lockedGroup = null;
	}
	
	public void LockSelectedObject(bool tf)
	{
		if (tf)
		{
			m_lockedSelectedObject = m_selectedObject;
		}
		else
		{
			m_lockedSelectedObject = null;
		}
	}
	
	public void CancelLastSelection()
	{
		if (m_selectedGroup != null)
		{
			m_selectedGroup.Back();
		}
	}
	
	private void OnGameStateEntered(GameState a_gameState)
	{
		// History from earlier scenes or levels is dropped on these state changes so Back cannot
		// reach destroyed groups.
		if (a_gameState is GameState_Init || a_gameState is GameState_Level_In || a_gameState is GameState_Level_Out)
		{
			m_history.Clear();
		}
	}

	public void BlockSelection()
	{
		SetSelectableGroup(m_selectionBlockerGroup, true, true);
	}
}
