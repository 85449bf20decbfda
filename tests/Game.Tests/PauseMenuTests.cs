using System;
using System.IO;
using System.Reflection;
using Domain.Model.Data;
using UnityEngine;
using Xunit;
using static TestGame;

public class PauseMenuTests
{
	internal static T NewMenu<T>(string a_name, Transform a_parent, MenuManager.StackPriority a_priority) where T : Menu
	{
		T menu = Child<T>(a_name, a_parent);
		Set(menu, "m_priority", a_priority);
		Set(menu, "m_externalTransitions", new Transition[0]);
		Set(menu, "m_externalSetAutoTransitions", new Transition[0]);
		return menu;
	}

	internal static UISelectableItem Item(string a_name, Transform a_parent, UISelection.Category a_category)
	{
		UISelectableItem item = Child<UISelectableItem>(a_name, a_parent);
		item.SelectionCategory = a_category;
		return item;
	}

	internal static UISelectableGroup Group(GameObject a_gameObject, params UISelectable[] a_items)
	{
		UISelectableGroup group = a_gameObject.AddComponent<UISelectableGroup>();
		group.SelectionCategory = a_items[0].SelectionCategory;
		group.InitialSelection = a_items[0];
		group.Selectables.AddRange(a_items);
		return group;
	}

	static Dialogue TwoButtonDialogue()
	{
		GameObject root = new GameObject("TwoButtonDialogue");
		root.SetActive(false);
		Dialogue dialogue = NewMenu<Dialogue>("Dialogue", root.transform, MenuManager.StackPriority.Dialogue);
		UISelectableItem ok = Item("OK", dialogue.transform, UISelection.Category.Dialogue);
		UISelectableItem cancel = Item("Cancel", dialogue.transform, UISelection.Category.Dialogue);
		Group(dialogue.gameObject, ok, cancel);
		Set(dialogue, "m_optionOK", ok);
		Set(dialogue, "m_optionCancel", cancel);
		Host.MarkPrefab(root);
		root.SetActive(true);
		return dialogue;
	}

	static PauseMenuManager.State State(PauseMenuManager.State.StateName a_name, Menu a_menu, PauseMenuController a_controller, Transform a_parent)
	{
		return new PauseMenuManager.State
		{
			Name = a_name,
			Menu = a_menu,
			Controller = a_controller,
			Position = new GameObject(a_name + "Position").transform,
			ButtonSet = Child<UIPanel>(a_name + "Buttons", a_parent),
		};
	}

	/// <summary>
	/// The pause menu and its controls screen under the UI root, as MenuManager and UIManager hold them.
	/// </summary>
	internal static PauseScreen BuildPauseMenu(out SettingsScreen a_controlsScreen)
	{
		GameObject root = new GameObject("PauseMenuManager");
		root.SetActive(false);
		root.transform.parent = UIManager.Instance.transform;
		PauseMenuManager manager = root.AddComponent<PauseMenuManager>();

		Menu pauseMenu = NewMenu<Menu>("PauseMenu", root.transform, MenuManager.StackPriority.Secondary);
		Set(pauseMenu, "m_pauseOnOpen", true);
		PauseScreen pauseScreen = Child<PauseScreen>("PauseScreen", pauseMenu.transform);
		UISelectable[] items = new UISelectable[5];
		string[] names = { "resume", "controls", "forfeit", "settings", "exit" };
		for (int i = 0; i < names.Length; ++i)
		{
			items[i] = Item(names[i], pauseScreen.transform, UISelection.Category.Secondary);
			Set(pauseScreen, "m_" + names[i] + "Item", items[i]);
		}
		Set(pauseScreen, "m_selectableGroup", Group(pauseScreen.gameObject, items));
		Set(items[1].gameObject.AddComponent<SettingsScreenButton>(), "m_targetStateName", PauseMenuManager.State.StateName.Controls);

		Menu controlsMenu = NewMenu<Menu>("ControlsMenu", root.transform, MenuManager.StackPriority.Secondary);
		Set(controlsMenu, "m_pauseOnOpen", true);
		a_controlsScreen = Child<SettingsScreen>("ControlsScreen", controlsMenu.transform);
		UISelectableItem controlsButton = Item("Controls", a_controlsScreen.transform, UISelection.Category.Secondary);
		Set(controlsButton.gameObject.AddComponent<SettingsScreenButton>(), "m_targetStateName", PauseMenuManager.State.StateName.Controls);
		Group(a_controlsScreen.gameObject, controlsButton);
		Set(a_controlsScreen, "m_stateName", PauseMenuManager.State.StateName.Controls);
		Set(a_controlsScreen, "m_menuItems", new[] { controlsButton.GetComponent<SettingsScreenButton>() });
		Set(a_controlsScreen, "m_controls", new UISelectableItem[0]);

		Set(manager, "m_states", new[]
		{
			State(PauseMenuManager.State.StateName.Pause, pauseMenu, pauseScreen, root.transform),
			State(PauseMenuManager.State.StateName.Controls, controlsMenu, a_controlsScreen, root.transform),
		});
		Set(manager, "m_pivot", new GameObject("Pivot").transform);
		Set(manager, "m_selector", Child<UIButton>("Selector", root.transform).gameObject);
		Set(MenuManager.Instance, "m_pauseMenuManager", manager);
		Set(MenuManager.Instance, "m_defaultTwoButtonDialogue", TwoButtonDialogue());
		root.SetActive(true);
		return pauseScreen;
	}

	internal static UISelectableItem Find(Component a_root, string a_name)
	{
		foreach (UISelectableItem item in a_root.GetComponentsInChildren<UISelectableItem>(true))
		{
			if (item.name == a_name)
			{
				return item;
			}
		}
		return null;
	}

	internal static void Click(UISelectable a_item)
	{
		a_item.ClickAction(a_item);
		Host.RunFrames(2);
	}

	static Dialogue OpenDialogue()
	{
		return (Dialogue)MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Dialogue);
	}

	[Fact]
	public void PauseQuitsOnlyOnConfirmAndForfeitOnTheMapKillsThePlayer()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "pause_" + Guid.NewGuid().ToString("N"));
		try
		{
			Host.Reset();
			BootToMap(dataPath);
			SettingsScreen controlsScreen;
			PauseScreen pauseScreen = BuildPauseMenu(out controlsScreen);
			Host.RunFrames(1);

			MenuManager.Instance.PauseMenuManager.SetState(PauseMenuManager.State.StateName.Pause);
			Host.RunFrames(2);
			Menu pauseMenu = MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Secondary);
			Assert.Equal("PauseMenu", pauseMenu.name);
			Assert.True(MenuManager.Instance.Paused);
			Assert.Equal(0f, Time.timeScale);

			Click(Find(pauseScreen, "exit"));
			Dialogue quit = OpenDialogue();
			Click(Find(quit, "Cancel"));
			Assert.False(Host.QuitRequested);
			Assert.Null(OpenDialogue());

			Click(Find(pauseScreen, "exit"));
			Click(Find(OpenDialogue(), "OK"));
			Assert.True(Host.QuitRequested);
			OpenDialogue().PopSelf();
			Host.RunFrames(2);

			Click(Find(pauseScreen, "forfeit"));
			Click(Find(OpenDialogue(), "OK"));
			Assert.True(Player.Instance.Forfeit);
			Assert.Equal(PlayerDeathType.Forfeit, Player.Instance.DeathType);
			Assert.IsType<GameState_Post>(Game.Instance.ActiveGameState);
			Assert.Null(OpenDialogue());
			Assert.Null(MenuManager.Instance.CurrentMenu(MenuManager.StackPriority.Secondary));
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
