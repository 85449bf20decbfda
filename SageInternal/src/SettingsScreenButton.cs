/*
 * Component for one pause-menu button that holds the state it leads to. Its write-only handler
 * setters wrap a callback so the button's UISelectableItem calls it with this button rather than
 * with the UISelectable.
 */
using UnityEngine;
using System;

/// <summary>
/// Settings screen menu button.
/// </summary>
public class SettingsScreenButton : MonoBehaviour
{
	[SerializeField] private PauseMenuManager.State.StateName m_targetStateName;
	
	public UISelectableItem SelectableItem { get { return GetComponent<UISelectableItem>(); } }
	public PauseMenuManager.State.StateName TargetStateName { get { return m_targetStateName; } }
	/// <summary>
	/// Each assignment replaces the item's existing ClickAction or CancelAction; these handlers are
	/// never added alongside earlier ones.
	/// </summary>
	public Action<SettingsScreenButton> OnClick { set { SelectableItem.ClickAction = (UISelectable s) => { value(this); }; } }
	public Action<SettingsScreenButton> OnCancel { set { SelectableItem.CancelAction = (UISelectable s) => { value(this); }; } }
}
