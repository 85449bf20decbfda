/*
 * A screen that locks selection to this object's group and, when its item is clicked, either loads
 * saved progress and switches to the map state or switches to the attract state.
 */
using UnityEngine;
using System.Collections;

public class GameState_AlphaEnd : GameState
{
    [SerializeField]
    private UISelectableItem m_selectableItem;

    public static bool AlphaComplete = false;

    protected override void OnEnter()
    {
        // GameState_Init routes here only while this flag is true, so it is cleared on entry.
        AlphaComplete = false;
        UISelectionManager.Instance.SetSelectableGroup(GetComponent<UISelectableGroup>(), true, true);
        m_selectableItem.ClickAction = (UISelectable s) => Continue();
    }

    protected override void OnExit()
    {
        UISelectionManager.Instance.UnlockGroup();
    }

    private void Continue()
    {
        StartCoroutine(DoContinue());
    }

    private IEnumerator DoContinue()
    {
        // Defers the state switch by one frame, so it runs after the click callback has returned.
        yield return null;

        if (ProfileManager.Instance.Profile.SaveData != null)
        {
            ProfileManager.Instance.LoadProgress();
            Game.Instance.SetActiveGameState<GameState_Map>();
        }
        else
        {
            Game.Instance.SetActiveGameState<GameState_Attract>();
        }
    }
}
