using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's part of the engine: loads card_table, whose objects then wake and start, runs frames
/// and prints the states entered and the menus pushed.
/// Usage: Start [data folder] [--click]
/// </summary>
public static class Program
{
	private const int s_maxFrames = 600;

	private static TextWriter s_log;
	private static Menu[] s_menus;

	public static int Main(string[] a_args)
	{
		string dataPath = null;
		bool click = false;
		foreach (string arg in a_args)
		{
			if (arg == "--click")
			{
				click = true;
			}
			else
			{
				dataPath = arg;
			}
		}
		return Boot(dataPath, Console.Out) && (!click || Click()) ? 0 : 1;
	}

	/// <summary>
	/// Runs frames until the splash is up; false if it isn't within the frame limit.
	/// </summary>
	public static bool Boot(string a_dataPath, TextWriter a_log)
	{
		s_log = a_log;
		s_menus = new Menu[Enum.GetValues(typeof(MenuManager.StackPriority)).Length];
		if (a_dataPath != null)
		{
			Host.DataPath = Path.GetFullPath(a_dataPath);
		}

		BuildStamp buildStamp = new BuildStamp();
		buildStamp.name = "BuildStamp";
		buildStamp.InitialiseStamp();
		Host.RegisterResource(BuildStamp.resourceLocation, buildStamp);
		Host.RegisterLevel(CardTableLevel.LevelName, CardTableLevel.Build);
		Application.LoadLevel(CardTableLevel.LevelName);

		Host.RunFrames(1);
		Game.Instance.OnGameStateEntered += a_state => s_log.WriteLine("state: " + a_state.GetType().Name);
		return RunUntil(() => Game.Instance.ActiveGameState is GameState_AlphaSplash);
	}

	/// <summary>
	/// A user's click on the splash's click-to-continue, then frames until the next state.
	/// </summary>
	public static bool Click()
	{
		GameState splash = Game.Instance.ActiveGameState;
		UISelectable item = splash.GetComponent<UISelectableGroup>().InitialSelection;
		s_log.WriteLine("click: " + item.name);
		item.OnClick();
		return RunUntil(() => Game.Instance.ActiveGameState != splash);
	}

	private static bool RunUntil(Func<bool> a_done)
	{
		for (int frame = 0; frame < s_maxFrames && !Host.QuitRequested; ++frame)
		{
			Host.RunFrames(1);
			for (int i = 0; i < s_menus.Length; ++i)
			{
				MenuManager.StackPriority priority = (MenuManager.StackPriority)i;
				Menu menu = MenuManager.Instance.CurrentMenu(priority);
				if (menu != s_menus[i])
				{
					s_menus[i] = menu;
					s_log.WriteLine("menu: " + priority + " " + (menu != null ? menu.name : "(none)"));
				}
			}
			if (a_done())
			{
				return true;
			}
		}
		return false;
	}
}
