using UnityEngine;

public static partial class CardTableLevel
{
	/// <summary>
	/// The inventory screen, its paperdoll and the upgrade menu.
	/// </summary>
	private static void BuildInventory(MenuManager a_menuManager, UIManager a_uiManager)
	{
	}
}
