using UnityEngine;

public static partial class CardTableLevel
{
	/// <summary>
	/// MenuManager's pause menu manager and its screens, and the dialogues the game opens.
	/// </summary>
	private static void BuildMenus(MenuManager a_menuManager, UIManager a_uiManager)
	{
	}
}
