using System;
using UnityEngine;

/// <summary>
/// Base for keyboard- and gamepad-navigable UI items. selectableProxy forwards click, cancel and
/// select events to another item, and sendToSelectable redirects focus to another item.
/// </summary>
public abstract class UISelectable : MonoBehaviour 
{
	public bool debug = false;
	
	[SerializeField]
	private UISelection.Category m_selectionCategory;
	[SerializeField]
	private string selectContextText;
	public string cancelContextText;
	
	// Proxy means send direct events to this object...
	// useful for attaching simple behavoirs
	public UISelectable selectableProxy;
	// If OnSelect is called, send selection to this object
	public UISelectable sendToSelectable;
	// Direction value if we cannot change selection Group.
	public UISelectable selectOnUp;
	public UISelectable selectOnDown;
	public UISelectable selectOnLeft;
	public UISelectable selectOnRight;

	// Event for button being pressed.
    public delegate void OnInputHandler(KeyCode a_keyCode);
	public OnInputHandler OnInput;
	
	// On Select Event
    public delegate void OnSelectEventHandler(UISelectable a_selectable, bool a_selected);
    public OnSelectEventHandler OnSelectEvent;
	
	// On Destroy Event
    public delegate void OnDestroyEventHandler(UISelectable a_selectable);
    public OnDestroyEventHandler OnDestroyEvent;

	// Click Action
	public System.Action<UISelectable> ClickAction;
	
	// Event called for mouse clicks...
	public delegate void OnClickEventHandler(UISelectable a_selectable);
	public OnClickEventHandler OnClickEvent;
	 
	// Cancel Action.	
	public System.Action<UISelectable> CancelAction;
	public OnClickEventHandler OnCancelEvent;
		
	protected UISelectableGroup group;
		
	public virtual bool IsSelectable
	{
		get 
		{
			// A locked group or locked object in this selection category blocks every other item,
			// even active and enabled ones.
			return	gameObject.activeSelf && 										// Must be active
					enabled &&														// Must be enabled
					(Selection.LockedGroup == null || Selection.LockedGroup == Group) &&	// Must not be in a locked Group
					(Selection.LockedObject == null || Selection.LockedObject == this);		// Must not be locked (subset of locked group)
		}
		
		set 
		{ 
			// The setter changes only enabled and the redirect target. The getter can still return
			// false because of active state or locks.
			enabled = value; 
			
			//send this to the receiver
			if(sendToSelectable != null)
				sendToSelectable.enabled = value;
		}
	}
	
	public virtual bool IsClickable
	{
		get { return true; }
	}
	
	public UISelection Selection
	{	
		get {	return UISelectionManager.GetSelection(m_selectionCategory); }
	}
	
	public UISelection.Category SelectionCategory
	{
		get { return m_selectionCategory; }
		set { m_selectionCategory = value; }
	}
	
	// If we are proxying select state, return that Group, other wise return our group.
	public UISelectableGroup Group
	{
		// A proxied item reports the proxy's group, so lock checks follow the proxy.
		get { return selectableProxy != null ? selectableProxy.group : group; }
		set { group = value; }
	}
	
	public string SelectContextText
	{
		get 
		{
			// An empty text falls back to the group's text. A missing group returns the empty
			// value as it is.
			if(string.IsNullOrEmpty(selectContextText) && group != null)
				return group.SelectContextText;
			else
				return selectContextText; 
		}
		
		set
		{
			selectContextText = value;
		}
	}
	
	public string CancelContextText
	{
		get 
		{
			if(string.IsNullOrEmpty(cancelContextText) && group != null)
				return group.CancelContextText;
			else
				return cancelContextText;
		}
		set
		{
			cancelContextText = value;
		}
	}
	
	public bool CanMoveFrom
	{
		get 
		{
			// A proxy that can move also lets this item move, even with no direction links of its
			// own.
			bool canMove = selectableProxy != null ? selectableProxy.CanMoveFrom : false;
			
			return canMove || selectOnUp != null || selectOnDown != null || selectOnLeft != null || selectOnRight != null;
		}
	}
	
	public bool IsValid
	{
		get { return Selection.IsValid;	}
	}

	protected virtual void Awake() { }

	private void Start() 
	{
	}
		
	// Called when Unity changes its' selection.
	public void OnSelect(bool a_isSelected)
	{	
		// Notifications that arrive while this item's selection is invalid are ignored, apart from
		// the debug log.
		if(debug && !IsValid)
			Debug.Log(ToString() + " received OnSelect notification " + a_isSelected + " but it is INVALID", this);
		
		if(IsValid)
		{
			if(debug)
				Debug.Log(ToString() + " received OnSelect notification " + a_isSelected, this);
			
			if (a_isSelected)
			{
				Select(true);
			}
			else // Deselect...
			{
				Deselect(true);
			}
		}
	}
	
	// Called when selection is internal 
	public void OnSelectInternal(bool a_isSelected)
	{
		if(debug)
			Debug.Log(ToString() + " received OnSelect notification " + a_isSelected, this);
		
		if (a_isSelected)
		{
			// Internal selection does not write back to the manager's SelectedObject, so syncing
			// from the manager does not loop.
			Select(false);	// Don't manage internal state, of this selection on 'Unity' state.
		}
		else // Deselect...
		{
			Deselect(false); // Don't manage internal state, of this selection on 'Unity' state.
		}	
	}
	
	public virtual void OnClick()
	{	
		if(debug) Debug.Log(ToString() + " Received OnClick notification", this);

		// With a proxy, only the proxy's actions run and this item's ClickAction is skipped.
		if (IsValid && IsSelectable && IsClickable)
		{
			if (selectableProxy != null)
			{
				selectableProxy.OnClick();
			}
			else
			{
				if(ClickAction != null)
					ClickAction(this);
				
				if(OnClickEvent != null)
					OnClickEvent(this);
			}
		}
	}

	public void OnKey(KeyCode a_keycode)
	{	
		// This checks enabled and the active hierarchy directly rather than IsSelectable.
		// ProcessInput then applies IsSelectable before acting on Escape.
		if(IsValid && enabled==true && NGUITools.GetActive(gameObject)==true)		
			ProcessInput(a_keycode);
	}

	private void Cancel()
	{	
		if(selectableProxy != null)
		{
			selectableProxy.Cancel();
		}
		else
		{
			if(CancelAction != null)
				CancelAction(this);
		
			if(OnCancelEvent != null)
				OnCancelEvent(this);
		}
	}
	
	private void Select(bool a_selectInManager)
	{				
		if(debug) 	
			Debug.Log("Selecting " + ToString() + ", IsSelectable is " + IsSelectable, this);
		
		if(IsSelectable)
		{
			//select the receiver
			if(sendToSelectable != null)
			{
				SendToSelectable();
			}
			else
			{
				if(a_selectInManager)
					Selection.SelectedObject = this;			
						
				if(OnSelectEvent != null)
					OnSelectEvent(this, true);
				
				if(selectableProxy != null && selectableProxy.OnSelectEvent != null)
				{
					if(debug)
						Debug.Log(ToString() + " sending select event to proxy " + selectableProxy, this);
					
					selectableProxy.OnSelectEvent(selectableProxy, true);
				}
			}
		}
		else
		{
			// Selecting an unselectable item undoes the selection attempt instead of leaving it
			// half-selected.
			Selection.CancelLastSelection();
		}
	}
	
	private void SendToSelectable()
	{
		if(debug)
			Debug.Log(ToString() + " sending selection to " + sendToSelectable, this);
		
		//attempt to select the receiver
		if(sendToSelectable.IsSelectable)
		{
			Selection.SetUICameraSelectedObject(sendToSelectable);
		}
		else
		{
			if(debug)
				Debug.Log(ToString() + " cannot send selection to " + sendToSelectable, this);
		}
	}

	private void Deselect(bool a_deselectInManager)
	{
		// Deselect does not check IsSelectable, so a locked or disabled item still clears and
		// notifies.
		if(a_deselectInManager)
			Selection.SelectedObject = null;
		
		if(OnSelectEvent != null) 
			OnSelectEvent(this, false);
		
		if(selectableProxy != null && selectableProxy.OnSelectEvent != null) 
			selectableProxy.OnSelectEvent(selectableProxy, false);
	}		

	// Returns TRUE if it handled this event, otherwise FALSE.
	public virtual bool ProcessInput(KeyCode a_keycode)
	{
		bool handled = false;	
		
		// If we can be selected then respond to input...
		if(IsSelectable)
		{
			// Only Escape is handled here. Subclasses override this to handle other keys, and the
			// result tells callers whether to stop propagating.
			if(a_keycode == KeyCode.Escape)
			{
				Cancel();
				handled = true;
			}
		}
		
		// Notify our clients if we handle an input event.
		if(handled && OnInput != null)
			OnInput(a_keycode);

		return handled;
	}

	private void OnDestroy()
	{
		// Call any destroy event.
		if(OnDestroyEvent != null)
			OnDestroyEvent(this);
	}
}
