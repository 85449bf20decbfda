using System;
using System.IO;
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

	/// <summary>
	/// Boots a new profile, clicks the splash and presses Escape, which opens the pause menu.
	/// </summary>
	internal static void BootToPause(string a_dataPath)
	{
		Host.Reset();
		Assert.True(Program.Boot(a_dataPath, TextWriter.Null));
		Assert.True(Program.Click());
		Key("Escape");
		Assert.Equal("PauseMenu", Open(MenuManager.StackPriority.Secondary).name);
	}

	internal static Menu Open(MenuManager.StackPriority a_priority)
	{
		return MenuManager.Instance.CurrentMenu(a_priority);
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

	[Fact]
	public void EscapePausesForfeitOnConfirmKillsThePlayerAndExitQuitsOnlyOnConfirm()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "pause_" + Guid.NewGuid().ToString("N"));
		try
		{
			PlayToMap(dataPath);
			Key("Escape");
			Assert.Equal("PauseMenu", Open(MenuManager.StackPriority.Secondary).name);
			Assert.True(MenuManager.Instance.Paused);
			Assert.Equal(0f, Time.timeScale);

			TestGame.Click("forfeit");
			TestGame.Click("OK");
			Assert.True(Player.Instance.Forfeit);
			Assert.Equal(PlayerDeathType.Forfeit, Player.Instance.DeathType);
			Assert.IsType<GameState_Post>(Game.Instance.ActiveGameState);
			Assert.Null(Open(MenuManager.StackPriority.Dialogue));
			Assert.Null(Open(MenuManager.StackPriority.Secondary));

			Key("Escape");
			TestGame.Click("exit");
			TestGame.Click("Cancel");
			Assert.False(Host.QuitRequested);
			Assert.Null(Open(MenuManager.StackPriority.Dialogue));
			TestGame.Click("exit");
			TestGame.Click("OK");
			Assert.True(Host.QuitRequested);
		}
		finally
		{
			EndBoot(dataPath);
		}
	}
}
