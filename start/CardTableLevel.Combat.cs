using UnityEngine;

public static partial class CardTableLevel
{
	/// <summary>
	/// What the card table holds for the levels: the player controller prefab, the combat HUD and
	/// fades, the sky and the hands' combat containers.
	/// </summary>
	private static void BuildCombat(Game a_game, UIManager a_uiManager)
	{
	}

	/// <summary>
	/// The levels the game loads by name besides card_table.
	/// </summary>
	public static void RegisterLevels()
	{
	}
}
