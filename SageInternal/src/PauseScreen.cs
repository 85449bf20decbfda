/*
 * Runs the main pause screen. Awake wires each item's click, cancel and selection callbacks and
 * forwards selections to the OnPauseMenuItemSelected subscriber. When its parent Menu starts
 * showing, it pauses a running level, hands the secondary selection to its item group and enables
 * Forfeit only when there is save data and the game is in a map or level state. Hiding unpauses
 * and blocks selection. Resume, controls and settings go through the pause menu manager's
 * SetState, while forfeit and exit first ask for confirmation in a dialogue.
 */
using System;
using UnityEngine;

public class PauseScreen : PauseMenuController 
{
	[SerializeField]
	private UISelectableItem m_resumeItem;
	[SerializeField]
	private UISelectableItem m_controlsItem;
	[SerializeField]
	private UISelectableItem m_forfeitItem;
	[SerializeField]
	private UISelectableItem m_settingsItem;
	[SerializeField]
	private UISelectableItem m_exitItem;
	[SerializeField]
	private UISelectableGroup m_selectableGroup;
	
	/// <summary>
	/// It is looked up through the parent chain on every access, so this screen must sit under a
	/// Menu object.
	/// </summary>
	private Menu Menu
	{
		get { return ObjectUtils.GetParent<Menu>(transform); }
	}
	
	public override UISelectableGroup SelectableGroup
	{
		get { return GetComponent<UISelectableGroup>(); }
	}
	
	private System.Action<UISelectable, bool> m_onControlSelected;
	/// <summary>
	/// PauseMenuManager attaches and detaches its handler through this property when this screen's
	/// state becomes active or inactive.
	/// </summary>
	public override System.Action<UISelectable, bool> OnControlItemSelected
	{
		get { return m_onControlSelected; }
		set { m_onControlSelected = value; }
	}
	
	private System.Action<UISelectable, bool> m_onPauseMenuItemSelected;
	public override System.Action<UISelectable, bool> OnPauseMenuItemSelected
	{
		get { return m_onPauseMenuItemSelected; }
		set { m_onPauseMenuItemSelected = value; }
	}
	
	
	/// <summary>
	/// Every cancel action resumes, so an Escape handled by any item closes the pause menu.
	/// </summary>
	public void Awake()
	{
		//clicks
		m_resumeItem.ClickAction = 		(UISelectable s) => { OnResume(); };
		m_controlsItem.ClickAction = 	(UISelectable s) => { OnControls(); };
		m_forfeitItem.ClickAction = 	(UISelectable s) => { OnForfeit(); };
		m_settingsItem.ClickAction = 	(UISelectable s) => { OnSettings(); };
		m_exitItem.ClickAction = 		(UISelectable s) => { OnExit(); };
		
		//cancels
		m_resumeItem.CancelAction = 	(UISelectable s) => { OnResume(); };
		m_controlsItem.CancelAction = 	(UISelectable s) => { OnResume(); };
		m_forfeitItem.CancelAction = 	(UISelectable s) => { OnResume(); };
		m_settingsItem.CancelAction = 	(UISelectable s) => { OnResume(); };
		m_exitItem.CancelAction = 		(UISelectable s) => { OnResume(); };
		
		//selection
		m_resumeItem.OnSelectEvent += 	OnItemSelected;
		m_controlsItem.OnSelectEvent += OnItemSelected;
		m_forfeitItem.OnSelectEvent += 	OnItemSelected;
		m_settingsItem.OnSelectEvent += OnItemSelected;
		m_exitItem.OnSelectEvent += 	OnItemSelected;
		
		// These are subscribed in Awake, so the parent Menu must be reachable when this component
		// wakes.
		Menu.OnTransitionStart += OnTransitionStart;
		Menu.OnTransitionsComplete += OnTransitionComplete;
	}
	
	public void OnTransitionStart(Menu a_menu, bool a_showing)
	{
		if(a_showing)
		{
			UIManager.Instance.UpdateUIInputs(true);

			// Only a running level is paused; on the map or in other states the game state is left
			// as it is.
			if(Game.Instance.ActiveGameState is GameState_Level_Play)
			{
				Game.Instance.SetActiveGameState<GameState_Level_Pause>();
			}
			
			UISelectionManager.Secondary.UnlockGroup();
			UISelectionManager.Secondary.SetSelectableGroup(m_selectableGroup, true, false);
			
			// This is read after the switch above, so a level that was just paused reports
			// GameState_Level_Pause, which is why that type is part of the check.
			GameState state = Game.Instance.ActiveGameState;

			// Forfeit needs save data and a map or level state. With SaveData null it is disabled
			// whatever the state.
			if(ProfileManager.Instance.Profile.SaveData != null && 
				(state is GameState_Map || 
				state is GameState_Level_Play || 
				state is GameState_Level_Pause))
			{
				EnableButton(m_forfeitItem, true);	
			}
			else
			{
				EnableButton(m_forfeitItem, false);
			}
		}
		else
		{	
			// Hiding resumes play only from the pause state, undoing the switch made on show.
			if(Game.Instance.ActiveGameState is GameState_Level_Pause)
			{
				Game.Instance.SetActiveGameState<GameState_Level_Play>();
			}

			UISelectionManager.Secondary.BlockSelection();
		}
	}
	
	private void OnTransitionComplete(Menu a_menu, bool a_showing)
	{
		// When hiding ends and the manager has no state or the None state, the pause flow is
		// closed, so the secondary selection is unlocked and cleared. Hiding on the way to
		// Controls or Audio keeps it.
		if(!a_showing)
		{
			PauseMenuManager.State state = MenuManager.Instance.PauseMenuManager.CurrentState;
			if(state == null || state.Name == PauseMenuManager.State.StateName.None)
			{
				UISelectionManager.Secondary.UnlockGroup();
				UISelectionManager.Secondary.SetUICameraSelectedObject(null);
				UISelectionManager.Secondary.SetSelectableGroup(null, true, false);
			}
		}
	}
	
	/// <summary>
	/// Runs from the dialogue's Yes button. It turns inputs off, pops the dialogue, closes the
	/// pause menu through SetState(None) and then tells the game to forfeit.
	/// </summary>
	private void Forfeit(Dialogue a_dialogue)
	{	
		UIManager.Instance.UpdateUIInputs(false);
		
		a_dialogue.PopSelf();
		
		MenuManager.Instance.PauseMenuManager.SetState(PauseMenuManager.State.StateName.None);
		
		Game.Instance.Forfeit();		
	}

	private void OnResume()
	{
		UIManager.Instance.UpdateUIInputs(false);		
		MenuManager.Instance.PauseMenuManager.SetState(PauseMenuManager.State.StateName.None);		
	}
	
	private void OnControls()
	{
		MenuManager.Instance.PauseMenuManager.SetState(PauseMenuManager.State.StateName.Controls);
	}
	
	private void OnForfeit()
	{	
		MenuManager menumanager = MenuManager.Instance;
		
		// On the map, forfeit is refused with a one-button notice whenever the main selection
		// group is not the map's own group.
		if(Game.Instance.ActiveGameState is GameState_Map && UISelectionManager.Instance.SelectableGroup != Map.Instance.SelectableGroup)
		{
			//prompt
			Dialogue dialogue = menumanager.ShowDialogue(menumanager.DefaultOneButtonDialogue);
			dialogue.Setup("MENU_FORFEIT_ERROR", "MENU_NAV_OK");
		}
		else
		{
			//prompt
			Dialogue dialogue = menumanager.ShowDialogue(menumanager.DefaultTwoButtonDialogue);
			
			// The lambda captures the dialogue so that Forfeit can pop the same dialogue it came
			// from; No gets no callback and only closes the prompt.
			dialogue.Setup("MENU_FORFEIT_PROMPT", "MENU_NAV_YES", () => Forfeit(dialogue), "MENU_NAV_NO");
				
		}
	}
	
	private void OnSettings()
	{
		MenuManager.Instance.PauseMenuManager.SetState(PauseMenuManager.State.StateName.Audio);
	}
	
	private void OnExit()
	{	
		MenuManager menumanager = MenuManager.Instance;
		Dialogue dialogue = menumanager.ShowDialogue(menumanager.DefaultTwoButtonDialogue);
		dialogue.Setup("MENU_QUIT_PROMPT", "MENU_NAV_YES", () => Application.Quit(), "MENU_NAV_NO");
	}
	
	/// <summary>
	/// Relays item selection to the manager's handler, when one is subscribed.
	/// </summary>
	private void OnItemSelected(UISelectable a_selectable, bool a_selected)
	{
		if(m_onPauseMenuItemSelected != null)
		{
			m_onPauseMenuItemSelected(a_selectable, a_selected);
		}
	}
	
	/// <summary>
	/// With enabled set to false, the item fails IsSelectable, so it can be neither chosen nor
	/// clicked.
	/// </summary>
	private void EnableButton(UISelectableItem a_button, bool a_tf)
	{
		a_button.enabled = a_tf;
		
		//enable the UIButton to keep animating
		UIButton[] buttons = a_button.GetComponents<UIButton>();
		foreach(UIButton button in buttons)
		{
			button.isEnabled = a_tf;
		}
	}
}
