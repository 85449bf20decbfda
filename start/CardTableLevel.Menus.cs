using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class CardTableLevel
{
	/// <summary>
	/// The game's key map (GameState_Init.InitInput): each named input followed by its key.
	/// </summary>
	private static readonly string[] s_keyMap =
	{
		"Left", "A", "Right", "D", "Up", "W", "Down", "S", "Attack", "Mouse0", "Stun", "Mouse1", "Counter", "Q", "Dodge", "Space",
		"Weapon", "Alpha1", "Artifact", "Alpha2", "Modifier", "E", "Pause", "Escape", "Select", "I", "Next", "PageDown",
		"Prev", "PageUp", "Info", "Y", "X", "F",
	};

	/// <summary>
	/// MenuManager's pause menu manager and its screens, and the dialogues the game opens.
	/// </summary>
	private static void BuildMenus(MenuManager a_menuManager, UIManager a_uiManager)
	{
		Set(a_menuManager, "m_defaultOneButtonDialogue", DialoguePrefab<Dialogue>("OneButtonDialogue", "OK"));
		Set(a_menuManager, "m_defaultTwoButtonDialogue", DialoguePrefab<Dialogue>("TwoButtonDialogue", "OK", "Cancel"));

		List<UIInputSprite.Binding> bindings = new List<UIInputSprite.Binding>();
		for (int i = 1; i < s_keyMap.Length; i += 2)
		{
			UIInputSprite.Binding binding = new UIInputSprite.Binding { InputName = s_keyMap[i], SpriteName = "key", ButtonString = "" };
			if (s_keyMap[i].StartsWith("Mouse"))
			{
				string side = s_keyMap[i] == "Mouse0" ? "left" : "right";
				binding.SpriteName = "mouse_" + side;
				binding.ButtonString = "INPUT_MOUSE_" + side.ToUpper();
			}
			bindings.Add(binding);
		}
		Set(a_uiManager, "m_inputBindings", bindings.ToArray());

		PauseMenuManager pauseMenuManager = Child<PauseMenuManager>("PauseMenuManager", a_uiManager.transform);
		Transform root = pauseMenuManager.transform;
		Set(pauseMenuManager, "m_pivot", Node("Pivot", root).transform);
		Set(pauseMenuManager, "m_selector", Child<UIButton>("Selector", root).gameObject);
		Set(a_menuManager, "m_pauseMenuManager", pauseMenuManager);
		List<PauseMenuManager.State> states = new List<PauseMenuManager.State>();

		PauseScreen pauseScreen = PauseState<PauseScreen>(PauseMenuManager.State.StateName.Pause, Child<UIPanel>("PauseButtons", root), states);
		UISelectableGroup pauseGroup = pauseScreen.GetComponent<UISelectableGroup>();
		foreach (string name in new[] { "resume", "controls", "forfeit", "settings", "exit" })
		{
			Set(pauseScreen, "m_" + name + "Item", GroupItem(pauseGroup, name, pauseScreen.transform));
		}
		Set(pauseScreen, "m_selectableGroup", pauseGroup);

		// The settings screens share one set of menu buttons, one for each screen; each screen's
		// group holds them all and starts on its own.
		UIPanel settingsButtons = Child<UIPanel>("SettingsButtons", root);
		List<SettingsScreenButton> buttons = new List<SettingsScreenButton>();
		foreach (PauseMenuManager.State.StateName name in new[] { PauseMenuManager.State.StateName.Controls, PauseMenuManager.State.StateName.Audio, PauseMenuManager.State.StateName.ResetProfile })
		{
			UISelectableItem item = Child<UISelectableItem>(name.ToString(), settingsButtons.transform);
			item.SelectionCategory = UISelection.Category.Secondary;
			SettingsScreenButton button = item.gameObject.AddComponent<SettingsScreenButton>();
			Set(button, "m_targetStateName", name);
			buttons.Add(button);
		}
		SettingsScreen controlsScreen = SettingsState<SettingsScreen>(PauseMenuManager.State.StateName.Controls, settingsButtons, buttons, states);
		for (int i = 0; i < s_keyMap.Length; i += 2)
		{
			UIInputSprite sprite = Child<UIInputSprite>(s_keyMap[i], controlsScreen.transform);
			Set(sprite, "m_inputName", s_keyMap[i]);
			Set(sprite, "m_controllerSprite", Child<UISprite>("Controller", sprite.transform));
			Set(sprite, "m_keyboardText", Child<UILabel>("KeyboardText", sprite.transform));
			Set(sprite, "m_keyboardSprite", Child<UISprite>("KeyboardSprite", sprite.transform));
		}
		SettingsControls(SettingsState<AudioScreen>(PauseMenuManager.State.StateName.Audio, settingsButtons, buttons, states), Enum.GetNames(typeof(SoundChannel.Type)));
		ResetProfileScreen resetScreen = SettingsState<ResetProfileScreen>(PauseMenuManager.State.StateName.ResetProfile, settingsButtons, buttons, states);
		UISelectableItem[] resetControls = SettingsControls(resetScreen, "Reset", "Cancel");
		Set(resetScreen, "m_resetSelectable", resetControls[0]);
		Set(resetScreen, "m_cancelSelectable", resetControls[1]);
		Set(pauseMenuManager, "m_states", states.ToArray());
	}

	/// <summary>
	/// A dialogue prefab made on demand, with a body label and one item for each option (OK, Cancel).
	/// </summary>
	private static T DialoguePrefab<T>(string a_name, params string[] a_options) where T : Dialogue
	{
		T dialogue = Prefab<T>(a_name);
		Set(dialogue, "m_priority", MenuManager.StackPriority.Dialogue);
		Set(dialogue, "m_instantiatedOnDemand", true);
		Set(dialogue, "m_body", Child<UILabel>("Body", dialogue.transform));
		UISelectableGroup group = dialogue.gameObject.AddComponent<UISelectableGroup>();
		group.SelectionCategory = UISelection.Category.Dialogue;
		foreach (string option in a_options)
		{
			Set(dialogue, "m_option" + option, GroupItem(group, option, dialogue.transform));
		}
		return dialogue;
	}

	/// <summary>
	/// A pausing secondary menu beside the button set (under the pause menu manager) with its screen
	/// of type T, whose group is on the screen, and the pause menu state that shows them.
	/// </summary>
	private static T PauseState<T>(PauseMenuManager.State.StateName a_name, UIPanel a_buttonSet, List<PauseMenuManager.State> a_states) where T : PauseMenuController
	{
		Menu menu = Menu(a_name + "Menu", a_buttonSet.transform.parent);
		Set(menu, "m_priority", MenuManager.StackPriority.Secondary);
		Set(menu, "m_pauseOnOpen", true);
		T screen = Child<T>(a_name + "Screen", menu.transform);
		screen.gameObject.AddComponent<UISelectableGroup>().SelectionCategory = UISelection.Category.Secondary;
		a_states.Add(new PauseMenuManager.State { Name = a_name, Controller = screen, Menu = menu, Position = menu.transform, ButtonSet = a_buttonSet });
		return screen;
	}

	/// <summary>
	/// A settings screen's state; its group holds the shared menu buttons and starts on the one
	/// that opens it, without history, as every item it selects must be a menu button.
	/// </summary>
	private static T SettingsState<T>(PauseMenuManager.State.StateName a_name, UIPanel a_buttonSet, List<SettingsScreenButton> a_buttons, List<PauseMenuManager.State> a_states) where T : SettingsScreen
	{
		T screen = PauseState<T>(a_name, a_buttonSet, a_states);
		UISelectableGroup group = screen.GetComponent<UISelectableGroup>();
		group.UseHistory = false;
		foreach (SettingsScreenButton button in a_buttons)
		{
			group.Selectables.Add(button.SelectableItem);
			if (button.TargetStateName == a_name)
			{
				group.InitialSelection = button.SelectableItem;
			}
		}
		Set(screen, "m_stateName", a_name);
		Set(screen, "m_menuItems", a_buttons.ToArray());
		return screen;
	}

	/// <summary>
	/// A settings screen's controls, linked up and down, which its menu button's right arrow moves to.
	/// </summary>
	private static UISelectableItem[] SettingsControls(SettingsScreen a_screen, params string[] a_names)
	{
		UISelectableGroup group = a_screen.GetComponent<UISelectableGroup>();
		UISelectableItem[] controls = new UISelectableItem[a_names.Length];
		for (int i = 0; i < a_names.Length; ++i)
		{
			controls[i] = GroupItem(group, a_names[i], a_screen.transform);
			if (i > 0)
			{
				controls[i].selectOnUp = controls[i - 1];
				controls[i - 1].selectOnDown = controls[i];
			}
		}
		group.InitialSelection.selectOnRight = controls[0];
		Set(a_screen, "m_controls", controls);
		return controls;
	}

	/// <summary>
	/// An item of the group's selection category under a_parent, added to the group, which starts on
	/// its first item.
	/// </summary>
	private static UISelectableItem GroupItem(UISelectableGroup a_group, string a_name, Transform a_parent)
	{
		UISelectableItem item = Child<UISelectableItem>(a_name, a_parent);
		item.SelectionCategory = a_group.SelectionCategory;
		a_group.Selectables.Add(item);
		if (a_group.InitialSelection == null)
		{
			a_group.InitialSelection = item;
		}
		return item;
	}
}
