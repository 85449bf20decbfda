/*
 * Runs one page of the pause menu's settings: a column of menu buttons beside a set of controls,
 * plus an optional selector highlight that slides to whichever control is selected. When the
 * parent Menu starts showing, the buttons are wired up, a playing level is paused, and the
 * Secondary selection is pointed at this screen's group. When it hides, that wiring is undone and
 * play resumes. Selecting a button that targets another pause-menu state switches to that state
 * straight away. Cancelling from a control puts the selection back on this screen's own button.
 */
using UnityEngine;
using System;

/// <summary>
/// Settings screen.
/// </summary>
public class SettingsScreen : PauseMenuController
{
	/// <summary>
	/// Buttons whose TargetStateName equals this value lead into this screen's controls; any other
	/// target except None switches the pause menu to that state.
	/// </summary>
	[SerializeField] private PauseMenuManager.State.StateName m_stateName;
	[SerializeField] protected SettingsScreenButton[] m_menuItems;
	[SerializeField] protected UISelectableItem[] m_controls;
	[SerializeField] private GameObject m_selector;

	/// <summary>
	/// Looked up among the transform's parents on every access rather than cached.
	/// </summary>
	private Menu Menu
	{
		get
		{
			return ObjectUtils.GetParent<Menu>(transform);
		}
	}

	/// <summary>
	/// Fetched with GetComponent on every access, so the UISelectableGroup must be on this same
	/// GameObject.
	/// </summary>
	public override UISelectableGroup SelectableGroup { get { return GetComponent<UISelectableGroup>(); } }

	private Action<UISelectable, bool> m_onPauseMenuItemSelected;
	public override Action<UISelectable, bool> OnControlItemSelected { set { m_onControlSelected = value; } get { return m_onControlSelected; } }

	private Action<UISelectable, bool> m_onControlSelected;
	public override Action<UISelectable, bool> OnPauseMenuItemSelected { set { m_onPauseMenuItemSelected = value; } get { return m_onPauseMenuItemSelected; } }
	

	/// <summary>
	/// Kept so that MoveSelector can destroy a tween that is still running before it starts a new
	/// one.
	/// </summary>
	private GoTween m_selectorTween;

	protected virtual void Awake()
	{
		Menu.OnTransitionStart += OnTransitionStart;

		foreach(UISelectableItem control in m_controls)
		{
			control.OnSelectEvent += OnControlSelected;
			// Any cancel on any control leads to the same handler, which returns the selection to
			// the button for this screen.
			control.CancelAction = (UISelectable s) =>
			{
				OnControlCancel();
			};
		}

		SelectableGroup.OnFocusEvent += OnSelectableGroupFocus;
		// Called with focus false so the selector starts out disabled before any group has
		// focused; a null group is fine here because only the focus branch reads it.
		OnSelectableGroupFocus(null, null, false);

		if (m_selector != null)
		{
			// When a selector is assigned, m_controls must have at least one entry, because index
			// 0 is read here.
			m_selector.transform.localPosition = m_controls[0].transform.localPosition;
		}
	}
	
	public void OnTransitionStart(Menu a_menu, bool a_showing)
	{
		if (a_showing)
		{
			// Takes back any children whose Group points at another group, so their select events
			// reach this group again.
			SelectableGroup.ReclaimChildren();

			foreach(SettingsScreenButton item in m_menuItems)
			{
				item.OnClick = (SettingsScreenButton m) =>
				{
					OnMenuItemClicked(m);
				};

				item.OnCancel = (SettingsScreenButton m) =>
				{
					OnMenuItemCanceled(m);
				};

				// This is added on every show and removed again on hide, so repeated show/hide
				// cycles do not stack handlers.
				item.SelectableItem.OnSelectEvent += OnMenuItemSelected;
			}

			if (Game.Instance.ActiveGameState is GameState_Level_Play)
			{
				// Pause the gamestate and will return to play on back
				Game.Instance.SetActiveGameState<GameState_Level_Pause>();
			}

			UISelectionManager.Secondary.UnlockGroup();
			// The selection is forced, so the group picks its last or initial item, and it is not
			// locked, so later navigation can leave it.
			UISelectionManager.Secondary.SetSelectableGroup(SelectableGroup, true, false);
			// Runs the selection handler once for whatever is selected now, so the pause menu
			// follows the button that is highlighted when the screen opens; the selected object
			// must carry a SettingsScreenButton.
			OnMenuItemSelected(UISelectionManager.Secondary.SelectedObject, true);
		}
		else
		{
			foreach(SettingsScreenButton item in m_menuItems)
			{
				item.SelectableItem.OnSelectEvent -= OnMenuItemSelected;
			}

			if (Game.Instance.ActiveGameState is GameState_Level_Pause)
			{
				// Return the paused gamestate to play
				Game.Instance.SetActiveGameState<GameState_Level_Play>();
			}

			if (m_selector != null)
			{
				m_selector.GetComponent<UIButton>().isEnabled = false;
			}
		}
	}
	
	private void OnMenuItemClicked(SettingsScreenButton a_button)
	{
		// None means back: the click is treated like a cancel. A click on this screen's own button
		// feeds it a RightArrow key. Clicks on other targets do nothing, because selecting those
		// buttons has already switched the state.
		if (a_button.TargetStateName == PauseMenuManager.State.StateName.None)
		{
			OnMenuItemCanceled(a_button);
		}
		else if (a_button.TargetStateName == m_stateName)
		{
			a_button.SelectableItem.OnKey(KeyCode.RightArrow);
		}
	}
	
	private void OnMenuItemCanceled(SettingsScreenButton a_button)
	{
		MenuManager.Instance.PauseMenuManager.SetState(PauseMenuManager.State.StateName.Pause);
	}
	
	private void OnMenuItemSelected(UISelectable a_selectable, bool a_selected)
	{
		SettingsScreenButton selectable = a_selectable.GetComponent<SettingsScreenButton>();

		// The state switches on selection rather than on click, so moving the highlight across the
		// buttons changes pages while browsing.
		if (a_selected && selectable.TargetStateName != m_stateName && selectable.TargetStateName != PauseMenuManager.State.StateName.None)
		{
			MenuManager.Instance.PauseMenuManager.SetState(selectable.TargetStateName);
		}

		if (m_onPauseMenuItemSelected != null)
		{
			m_onPauseMenuItemSelected(a_selectable, a_selected);
		}

		// The selector is tied to the controls, so it is greyed out whenever a menu button takes
		// the selection.
		if (m_selector != null && a_selected)
		{
			m_selector.GetComponent<UIButton>().isEnabled = false;
		}
	}
	
	private void OnControlSelected(UISelectable a_selectable, bool a_selected)
	{
		if (m_onControlSelected != null)
		{
			m_onControlSelected(a_selectable, a_selected);
		}

		if (a_selected)
		{
			// The selector tweens to the selected control's local position, so the selector and
			// the controls need to share a parent space for this to line up.
			MoveSelector(a_selectable.transform.localPosition);

			if (m_selector != null)
			{
				m_selector.GetComponent<UIButton>().isEnabled = true;
			}
		}
	}

	protected void OnControlCancel()
	{
		// Only the first button whose target matches this screen is used.
		foreach(SettingsScreenButton button in m_menuItems)
		{
			if (button.TargetStateName == m_stateName)
			{
				button.SelectableItem.Selection.SetUICameraSelectedObject(button.SelectableItem);
				break;
			}
		}
	}
	
	private void MoveSelector(Vector3 a_position)
	{
		if (m_selector != null)
		{
			// The previous tween is destroyed first so two tweens never drive the selector at
			// once; the new one eases out over 0.3 seconds.
			if (m_selectorTween != null)
			{
				m_selectorTween.destroy();
			}
			
			GoTweenConfig config = new GoTweenConfig()
				.localPosition(a_position, false)
					.setEaseType(GoEaseType.QuintOut);
			
			m_selectorTween = Go.to(m_selector.transform, 0.3f, config);
		}
	}

	private void OnSelectableGroupFocus(UISelectableGroup a_group, UISelectableGroup a_previousGroup, bool a_focus)
	{
		if (m_selector != null)
		{
			if (a_focus)
			{
				// On focus, the selector is enabled only if the group's current selection is one
				// of the controls; if a menu button is selected, it stays as it was.
				foreach(UISelectableItem control in m_controls)
				{
					if (a_group.Selection.SelectedObject == control)
					{
						m_selector.GetComponent<UIButton>().isEnabled = true;
						break;
					}
				}
			}
			else
			{
				m_selector.GetComponent<UIButton>().isEnabled = false;
			}
		}
	}
}
