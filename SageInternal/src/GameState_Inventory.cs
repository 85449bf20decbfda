using UnityEngine;

//////////////////////////////////////////////////////////////////////////////////////

/// <summary>
/// Inventory screen. Entering pushes its menu; InventoryPanelManager leaves it for the state the
/// inventory was opened from.
/// </summary>
public class GameState_Inventory : GameState
{
    //==============================

    protected override void OnEnter()
    {
    }

    //--------------------------------

    protected override void OnExit()
    {
    }
}
