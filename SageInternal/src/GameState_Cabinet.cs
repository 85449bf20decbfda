/*
 * Moves the card camera to the court view and waits for the blend. Unless the start options resume
 * instead, it then plays the cabinet open animation and hands selection to the cabinet group.
 */
using UnityEngine;
using System.Collections;

public class GameState_Cabinet : GameState
{
    [SerializeField]
    private UISelectableGroup m_cabinetSelectableGroup;

    protected override void OnEnter()
    {
        StartCoroutine(Startup());
	}
    
    protected override void OnExit()
    {}

    private IEnumerator Startup()
    {
        // Selection stays blocked through the blend, and here it is reopened only when there is no
        // resume.
        UISelectionManager.Instance.BlockSelection();

        CardCamera cardCamera = CardCamera.Instance;
        cardCamera.Add(cardCamera.CourtCamera);
        yield return StartCoroutine(cardCamera.WaitForBlend());

        if (!UIManager.Instance.StartOptions.Resume())
        {
            yield return StartCoroutine(CourtCardManager.Instance.PlayAnimation(CourtCabinetAnimation.Open));
            UISelectionManager.Instance.UnlockGroup();
            UISelectionManager.Instance.SetSelectableGroup(m_cabinetSelectableGroup, true, true);
        }
    }
}
