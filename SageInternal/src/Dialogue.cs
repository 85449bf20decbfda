/*
 * Runs a two-button modal dialogue. Setup fills the body and button labels and stores the
 * callbacks, and Awake wires the OK and Cancel selectables to click handlers. Each handler runs
 * its stored callback, or pops the dialogue through PopSelf when no callback was given. Back
 * prefers the Cancel callback, then the OK callback, and returns false when neither is set so the
 * caller can handle it.
 */
using UnityEngine;
using System;

public class Dialogue : Menu 
{
    [SerializeField]
    private UILabel m_body;

    [SerializeField]
    private UILabel m_optionOKText;
    [SerializeField]
    protected UISelectable m_optionOK;
    /// <summary>
    /// Callback for the OK button, also used by back when there is no cancel callback; when null,
    /// the OK button just closes the dialogue.
    /// </summary>
    private System.Action m_actionOK;

    [SerializeField]
    private UILabel m_optionCancelText;
    [SerializeField]
    private UISelectable m_optionCancel;
    private System.Action m_actionCancel;

    public UISelectableGroup SelectableGroup
    {
        get { return GetComponent<UISelectableGroup>(); }
    }

    public void Setup(string body, string optionOk, System.Action actionOk)
    {
        // Forwards with an empty cancel label and no cancel callback.
        Setup(body, optionOk, actionOk, string.Empty, null);
    }

    public void Setup(string body, string optionOK, System.Action actionOK = null, string optionCancel = "", System.Action actionCancel = null)
    {
        // Each label is optional and skipped when unassigned, but both callbacks are stored either
        // way.
        if (m_body)
        {
            UIUtils.SetLabelText(m_body, body);
        }

        if (m_optionOKText)
        {
            UIUtils.SetLabelText(m_optionOKText, optionOK);
        }

        m_actionOK = actionOK;

        if (m_optionCancelText)
        {
            UIUtils.SetLabelText(m_optionCancelText, optionCancel);
        }

        m_actionCancel = actionCancel;
    }

    public override void Awake()
    {
        base.Awake();

        if (m_optionOK != null)
        {
            m_optionOK.ClickAction = s => OnClickOK();
        }

        if (m_optionCancel != null)
        {
            m_optionCancel.ClickAction = s => OnClickCancel();
        }
    }

    /// <summary>
    /// Returns true when a stored callback took the back press; with no callbacks it returns false
    /// and does not pop the dialogue itself.
    /// </summary>
    public override bool OnBack()
    {
        if (m_actionCancel != null)
        {
            m_actionCancel();
            return true;
        }
        else if (m_actionOK != null)
        {
            m_actionOK();
            return true;
        }

        return false;
    }

    private void OnClickOK()
    {
        if (m_actionOK != null)
        {
            m_actionOK();
        }
        else
        {
            PopSelf();
        }
    }

    private void OnClickCancel()
    {
        if (m_actionCancel != null)
        {
            m_actionCancel();
        }
        else
        {
            PopSelf();
        }
    }

    public void PopSelf()
    {
        // Releases the dialogue selection lock and clears its selectable group, then removes this
        // menu from the menu manager at its priority.
        UISelectionManager.Dialogue.UnlockGroup();
        UISelectionManager.Dialogue.SetSelectableGroup(null, false, false);
        MenuManager.Instance.Pop(m_priority);
    }
}
