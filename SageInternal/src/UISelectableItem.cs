/*
 * Makes an object keyboard- and hover-selectable within a UISelectableGroup. It can refuse
 * selection or clicks while an optional MotionController reports movement. Arrow keys go to the
 * neighbour in that direction, are relayed through neighbours that cannot be selected, or fall
 * back to the group when no neighbour is set. A proxy item, when present, receives the keys
 * instead.
 */
using UnityEngine;

/// <summary>
/// UISelectableItem class. This attach to any object (besides UIImageButton) to make it selectable.
/// It will automatically handle switching between items with the keyboard and or gamepad.
/// </summary>
public class UISelectableItem : UISelectable
{
	public delegate void OnHoverHandler(UISelectableItem a_selectable, bool a_isOver);
	public OnHoverHandler OnHoverEvent;
	
	[SerializeField] private bool m_selectableInMotion = false;
	[SerializeField] private bool m_clickableInMotion = false;

	private MotionController m_motionController;

	public bool SelectableInMotion { set { m_selectableInMotion = value; } get { return m_selectableInMotion; } }
	public bool ClickableInMotion { set { m_clickableInMotion = value; } get { return m_clickableInMotion; } }

	public override bool IsSelectable 
	{
		get
		{
			// An item is not selectable while it is moving unless SelectableInMotion is set.
			return base.IsSelectable && (m_selectableInMotion || !IsInMotion);
		}
		set
		{
			base.IsSelectable = value;
		}
	}
	
	
	public override bool IsClickable
	{
		get
		{
			return base.IsClickable && (m_clickableInMotion || !IsInMotion);
		}
	}
	
	public bool IsInMotion
	{
		get
		{
			if (m_motionController != null)
			{
				return m_motionController.IsMoving;
			}

			// With no MotionController, the item is never in motion; the component is looked up
			// only once, in Awake.
			return false;
		}
	}
	
	protected override void Awake()
	{
		base.Awake();

		m_motionController = GetComponent<MotionController>();
	}

	public void OnHover(bool a_isOver)
	{
		if (debug)
		{
			Debug.Log(this + " Received OnHover notification", this);
		}

		// A hover selects the item only if the item is selectable and not already selected, its
		// sendToSelectable target is not the current selection, and its group allows hover
		// selection.
		if (IsValid && a_isOver && IsSelectable && Selection.SelectedObject != this)
		{
			if (sendToSelectable == null || Selection.SelectedObject != sendToSelectable)
			{
				if (Group == null || Group.AllowHoverSelect)
				{
					HoverSelect();
				}
			}
		}

		// The hover event fires for every hover change, whether or not a selection happened.
		if (OnHoverEvent != null)
		{
			OnHoverEvent(this, a_isOver);
		}
	}

	public void HoverSelect()
	{
		if (Group != null && Group != Selection.SelectableGroup)
		{
			// The group switches without forced selection; otherwise the group would pick its
			// history or initial item, and the assignment below would then have to override it.
			Selection.SetSelectableGroup(Group, false, false);
		}

		Selection.SetUICameraSelectedObject(this);
	}


	public override bool ProcessInput(KeyCode a_key)
	{
		bool processed = base.ProcessInput(a_key);

		if (!processed)
		{
			// if we are proxying a different selectable, do the events there
			if (selectableProxy == null)
			{
				// Every arrow key is marked handled here even when there is no neighbour, so the
				// caller never sees it as unhandled.
				switch (a_key)
				{
				case KeyCode.LeftArrow:
					{
						ChangeSelection(selectOnLeft, a_key);
						processed = true;
					}
					break;
				case KeyCode.RightArrow:
					{
						ChangeSelection(selectOnRight, a_key);
						processed = true;
					}
					break;
				case KeyCode.UpArrow:
					{
						ChangeSelection(selectOnUp, a_key);
						processed = true;
					}
					break;
				case KeyCode.DownArrow:
					{
						ChangeSelection(selectOnDown, a_key);
						processed = true;
					}
					break;
				}
			}
			else if (selectableProxy is UISelectableItem)
			{
				(selectableProxy as UISelectableItem).OnKey(a_key);
				processed = true;
			}

			// OnInput fires only when this method handled the key itself, not when the base class
			// did.
			if (processed && OnInput != null)
			{
				OnInput(a_key);
			}
		}

		return processed;
	}

	private void ChangeSelection(UISelectable a_selectable, KeyCode a_key)
	{
		if (a_selectable != null)
		{
			// A neighbour that cannot be selected still gets the key, so navigation skips over it
			// in the same direction.
			if (a_selectable.IsSelectable)
			{
				Selection.SetUICameraSelectedObject(a_selectable);
			}
			else
			{
				a_selectable.ProcessInput(a_key);
			}
		}
		else if (group != null)
		{
			// With no neighbour, the key goes to the group, whose own neighbours can move focus to
			// another group.
			group.ProcessInput(a_key);
		}
	}
}
