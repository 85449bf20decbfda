using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host's part of the engine: loads card_table, whose objects then wake and start, runs frames
/// and prints the states entered and the menus pushed; then takes the user's commands from standard
/// input, one a line: "click NAME" (or the item's number in the printed list), "hover NAME" (the
/// mouse rests on it), "key NAME" (a KeyCode's name, as the game's key map holds it) and "frames N".
/// Usage: Start [data folder] [--click]
/// </summary>
public static class Program
{
	private const int s_maxFrames = 1200;
	private const int s_settleFrames = 30;

	private static TextWriter s_log;
	private static Menu[] s_menus;
	private static Game s_game;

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
		if (!Boot(dataPath, Console.Out) || (click && !Click()))
		{
			return 1;
		}
		PrintClickable();
		for (string line = Console.In.ReadLine(); line != null && !Host.QuitRequested; line = Console.In.ReadLine())
		{
			if (line.Trim().Length > 0)
			{
				Command(line);
				PrintClickable();
			}
		}
		return 0;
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
		CardTableLevel.RegisterLevels();
		Application.LoadLevel(CardTableLevel.LevelName);

		s_game = null;
		Host.RunFrames(1);
		Watch();
		return RunUntil(() => Game.Instance.ActiveGameState is GameState_AlphaSplash);
	}

	/// <summary>
	/// A user's click on the splash's click-to-continue, then frames until the next state and
	/// until the game settles in it.
	/// </summary>
	public static bool Click()
	{
		GameState splash = Game.Instance.ActiveGameState;
		UISelectable item = splash.GetComponent<UISelectableGroup>().InitialSelection;
		s_log.WriteLine("click: " + item.name);
		item.OnClick();
		if (!RunUntil(() => Game.Instance.ActiveGameState != splash))
		{
			return false;
		}
		Settle();
		return true;
	}

	/// <summary>
	/// Runs one of the user's commands, then frames until the game settles; false if the command
	/// isn't understood or its item or key isn't there.
	/// </summary>
	public static bool Command(string a_line)
	{
		s_log.WriteLine("> " + a_line);
		string[] words = a_line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string argument = words.Length > 1 ? words[1].Trim() : "";
		int count;
		if (words[0] == "click" || words[0] == "hover")
		{
			List<Component> items = Clickable();
			Component item = int.TryParse(argument, out count) && count >= 1 && count <= items.Count ? items[count - 1] : items.Find(a_item => a_item.name == argument || Caption(a_item) == argument);
			if (item == null)
			{
				s_log.WriteLine("no item to " + words[0] + ": " + argument);
				return false;
			}
			UISelectableItem selectable = item as UISelectableItem;
			Func<bool> still = () => selectable == null || !selectable.IsInMotion;
			if (!still())
			{
				RunUntil(still);
			}
			// The game can drop its selection and leave NGUI's camera on the item; the mouse
			// coming back onto it selects it again.
			if (selectable != null && UICamera.selectedObject == item.gameObject && selectable.Selection.SelectedObject != selectable)
			{
				UICamera.selectedObject = null;
			}
			item.gameObject.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
			if (words[0] == "click")
			{
				RunUntil(still);
				item.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
				if (UICamera.genericEventHandler != null && UICamera.genericEventHandler != item.gameObject)
				{
					UICamera.genericEventHandler.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		else if (words[0] == "key" && argument.Length > 0)
		{
			Host.PressKey(argument);
		}
		else if (words[0] == "frames" && int.TryParse(argument, out count))
		{
			RunUntil(() => --count <= 0);
			return true;
		}
		else
		{
			s_log.WriteLine("commands: click NAME|NUMBER, hover NAME|NUMBER, key NAME, frames N");
			return false;
		}
		Settle();
		return true;
	}

	/// <summary>
	/// The items a click reaches now: active items of the groups (or of groups within them) that
	/// the selections no higher one covers offer, selectable, clickable and with something that
	/// answers the click or the cancel; then the buttons of the nav bars showing.
	/// </summary>
	public static List<Component> Clickable()
	{
		List<UISelectableGroup> groups = new List<UISelectableGroup>();
		foreach (UISelection.Category category in Enum.GetValues(typeof(UISelection.Category)))
		{
			UISelection selection = UISelectionManager.GetSelection(category);
			if (selection != null && selection.IsValid && selection.SelectableGroup != null)
			{
				groups.Add(selection.SelectableGroup);
			}
		}
		List<Component> items = new List<Component>();
		foreach (UISelectable item in UnityEngine.Object.FindObjectsOfType<UISelectable>())
		{
			UISelectable group = item.Group;
			while (group != null && !groups.Contains(group as UISelectableGroup))
			{
				group = group.Group;
			}
			if (group != null && !(item is UISelectableGroup) && item.IsValid && item.IsSelectable && item.IsClickable && Answers(item))
			{
				items.Add(item);
			}
		}
		foreach (UIButtonMessage button in UnityEngine.Object.FindObjectsOfType<UIButtonMessage>())
		{
			if (button.transform.parent.GetComponent<Transition>().AutoShow)
			{
				items.Add(button);
			}
		}
		return items;
	}

	private static bool Answers(UISelectable a_item)
	{
		if (a_item.ClickAction != null || a_item.OnClickEvent != null || a_item.CancelAction != null || a_item.selectableProxy != null)
		{
			return true;
		}
		foreach (MonoBehaviour behaviour in a_item.GetComponents<MonoBehaviour>())
		{
			if (!(behaviour is UISelectable) && behaviour.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Runs frames until, for a second, no card moves, no camera blends, nothing waits for time to
	/// pass and the clickable items stay the same, with some to click and a selection offering a
	/// group (neither is so while the game plays on by itself, such as a sold card's burn or the
	/// close of a level); or, in a fight, which keys play, until a second has passed.
	/// </summary>
	public static void Settle()
	{
		string last = null;
		int still = 0;
		RunUntil(() =>
		{
			string items = string.Join(",", Clickable().ConvertAll(a_item => a_item.GetInstanceID().ToString()));
			bool moving = Array.Exists(UnityEngine.Object.FindObjectsOfType<MotionController>(), a_motion => a_motion.IsMoving) || (CardCamera.Instance != null && CardCamera.Instance.IsActiveCameraBlending);
			bool offered = items.Length > 0 && Array.Exists(UnityEngine.Object.FindObjectsOfType<UISelection>(), a_selection => a_selection.SelectableGroup != null);
			bool fight = Game.Instance.ActiveGameState is GameState_Level_Play && CombatEncounter.Instance != null;
			still = items == last && !moving && (offered || fight) && !Host.Waiting ? still + 1 : 0;
			last = items;
			return still >= s_settleFrames;
		});
	}

	private static void PrintClickable()
	{
		List<Component> items = Clickable();
		s_log.WriteLine(items.Count == 0 ? "nothing to click" : "to click:");
		for (int i = 0; i < items.Count; ++i)
		{
			string caption = Caption(items[i]);
			s_log.WriteLine("  " + (i + 1) + " " + items[i].name + (caption.Length > 0 && caption != items[i].name ? " (" + caption + ")" : ""));
		}
	}

	/// <summary>
	/// The text an item shows: that of its first label with any.
	/// </summary>
	private static string Caption(Component a_item)
	{
		foreach (UILabel label in a_item.GetComponentsInChildren<UILabel>())
		{
			if (!string.IsNullOrEmpty(label.text))
			{
				return label.text;
			}
		}
		return "";
	}

	/// <summary>
	/// Prints the states the game enters, that of a reloaded card table too.
	/// </summary>
	private static void Watch()
	{
		if (Game.Instance != null && !ReferenceEquals(Game.Instance, s_game))
		{
			s_game = Game.Instance;
			s_game.OnGameStateEntered += a_state => s_log.WriteLine("state: " + a_state.GetType().Name);
		}
	}

	private static bool RunUntil(Func<bool> a_done)
	{
		for (int frame = 0; frame < s_maxFrames && !Host.QuitRequested; ++frame)
		{
			Host.RunFrames(1);
			Watch();
			for (int i = 0; i < s_menus.Length; ++i)
			{
				MenuManager.StackPriority priority = (MenuManager.StackPriority)i;
				Menu menu = MenuManager.Instance.CurrentMenu(priority);
				if (!ReferenceEquals(menu, s_menus[i]))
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
