/*
 * Full-screen prompt with a single selectable. Show activates the prompt, stores a continue
 * callback and locks selection to its group. A click disables the selectable, clears and unlocks
 * selection, then runs the callback.
 */
using UnityEngine;

public class InputScreen : MonoBehaviour 
{
    [SerializeField]
    private UISelectable m_selectable;

    private UISelectableGroup SelectableGroup
    {
        get { return GetComponent<UISelectableGroup>(); }
    }

    private void Awake()
    {
        m_selectable.ClickAction = s => OnClick();
    }

    private System.Action m_continueAction;

    public void Show(System.Action a_continueAction)
    {
        m_continueAction = a_continueAction;

        gameObject.SetActive(true);
        m_selectable.IsSelectable = true;

        UISelectionManager.Instance.SetSelectableGroup(SelectableGroup, true, true);
    }

    private void OnClick()
    {
        m_selectable.IsSelectable = false;

        UISelectionManager.Instance.SetUICameraSelectedObject(null);
        UISelectionManager.Instance.UnlockGroup();

        // Called without a null check, so Show must have stored a callback before any click.
        m_continueAction();
    }
}
