/*
 * On entering play, restores the game's time scale unless the menu reports a pause. If a shop
 * exists, it moves UI selection to the shop's stock cards, or to its menu cards when the stock is
 * empty.
 */
using UnityEngine;

//////////////////////////////////////////////////////////////////////////////////////

public class GameState_Level_Play : GameState
{
    //==============================

    protected override void OnEnter()
    {
        if (MenuManager.Instance == null || MenuManager.Instance.Paused == false)
        {
            Time.timeScale = Game.Instance.TimeScale;
        }

        Shop shop = Shop.Instance;

        if (shop != null)
        {
            // When both containers are empty, the current selection is left as it is.
            if (shop.StockContainer.Cards.Count > 0)
                UISelectionManager.Instance.SetSelectableGroup(shop.StockContainer.SelectableGroup, true, false);
            else if (shop.MenuContainer.Cards.Count > 0)
                UISelectionManager.Instance.SetSelectableGroup(shop.MenuContainer.SelectableGroup, true, false);

        }
    }

    //--------------------------------

    protected override void OnExit()
    {
    }
}
