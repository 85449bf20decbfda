/*
 * Locks selection to this object's group; clicking the item switches to the map state with loaded
 * progress when save data exists, or else to the attract state.
 */
using UnityEngine;
using System.Collections;

public class GameState_AlphaSplash : GameState
{
    [SerializeField]
    private UISelectableItem m_selectableItem;

	protected override void OnEnter()
    {
        // Paired with UnlockGroup in OnExit.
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
        // Waits one frame so the switch does not run inside the click handler.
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
