/*
 * Tracks which object is selected in one UI selection category and drives the A, B and right-stick
 * buttons from it. Start looks up the selection and wires A to send OnClick and B to send an
 * Escape ProcessInput to the selected object. Each Update compares the selection's current object
 * with the cached one, moves the click and cancel subscriptions across, and relabels A and B. When
 * A or B is the only visible button and this selection is current, any generic click is also
 * routed to that button.
 */
using UnityEngine;
using System;
using InControl;

public class MainNavBar : NavBar
{
    /// <summary>
    /// Signature of the OnObjectSelected callback, which receives the newly selected object,
    /// possibly null.
    /// </summary>
    public delegate void SelectableDelegate( UISelectable a_selectable );
    
    [SerializeField] UISelection.Category m_selectionCategory;
    SelectableDelegate m_onObjectSelected;
    public SelectableDelegate OnObjectSelected { get { return m_onObjectSelected; } set { m_onObjectSelected = value; } }

    UISelection m_selection;
    UISelectable m_selectedObject;
    
    public NavBar.NavBarButton SelectButton { get { return m_selectButton; } }
    public NavBar.NavBarButton YButton{ get { return m_yButton; } }
    public NavBar.NavBarButton XButton{ get { return m_xButton; } }
    public NavBar.NavBarButton LTrigger{ get { return m_lTrigger; } }
    public NavBar.NavBarButton RTrigger{ get { return m_rTrigger; } }
    
    /// <summary>
    /// Setting this always notifies OnObjectSelected and relabels A and B, even when the value is
    /// unchanged, which is what Refresh relies on.
    /// </summary>
    public UISelectable SelectedObject 
    { 
        get 
        {
            return m_selectedObject;
        }
        set
        {
            m_selectedObject = value;

            if ( m_onObjectSelected != null )
            {
                m_onObjectSelected.Invoke( value );
            }

            // Default label keys. Each is replaced only when the selected object supplies a
            // non-empty context text of its own.
            string selectText = "MENU_NAV_SELECT";
            string cancelText = "MENU_NAV_BACK";

            if ( value != null )
            {
                string contextText  = value.SelectContextText;
                if ( !String.IsNullOrEmpty( contextText ) )
                {
                    selectText = contextText;
                }
            }

            if ( value != null )
            {
                string contextText  = value.CancelContextText;
                if ( !String.IsNullOrEmpty( contextText ) )
                {
                    cancelText = contextText;
                }
            }

            UIUtils.SetLabelText( m_aButton.Label, selectText );
            UIUtils.SetLabelText( m_bButton.Label, cancelText );
        }
    }

    /// <summary>
    /// Besides the base rules, the bar also hides while its selection category is not valid.
    /// </summary>
    protected override bool IsHidden
    {
        get
        {
            return base.IsHidden || !m_selection.IsValid;
        }
    }
    
    /// <summary>
    /// base.Start runs first so the base class setup happens before the selection lookup and the A
    /// and B actions are assigned.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        m_selection = UISelectionManager.GetSelection( m_selectionCategory );
        // A forwards a click to whatever is selected at press time, and does nothing when the
        // selection is empty.
        m_aButton.Action = () =>
        {
            if ( m_selectedObject != null )
            {
                m_selectedObject.SendMessage( "OnClick" );
            }
        };
        m_bButton.Action = () =>
        {
            if ( m_selectedObject != null )
            {
                m_selectedObject.SendMessage( "ProcessInput", KeyCode.Escape );
            }
        };
    }

    /// <summary>
    /// m_isWaitingForClick records whether OnSolitaryClick is subscribed to UIManager's generic
    /// click, so it is added and removed only once. m_ignoreSolitaryClick is set when the selected
    /// object raised its own click or cancel event.
    /// </summary>
    bool m_isWaitingForClick = false;
    bool m_ignoreSolitaryClick = false;

    protected override void Update()
    {
        // Only reacts when the selection is valid and points at a different object. An invalid
        // selection keeps the previously cached object.
        if ( m_selection.IsValid && m_selection.SelectedObject != m_selectedObject )
        {
            if ( m_selectedObject != null )
            {
                // Unsubscribe from the old object before the setter runs, so events on the
                // outgoing object no longer set the ignore flag.
                m_ignoreSolitaryClick = false;
                m_selectedObject.OnClickEvent -= OnSelectedObjectClicked;
                m_selectedObject.OnCancelEvent -= OnSelectedObjectClicked;
            }
            SelectedObject = m_selection.SelectedObject;
            if ( m_selectedObject != null )
            {
                m_selectedObject.OnClickEvent += OnSelectedObjectClicked;
                m_selectedObject.OnCancelEvent += OnSelectedObjectClicked;
            }
        }

        // Button visibility is set before base.Update, so the base class sees this frame's changes
        // and raises its visibility event now.
        UpdateButtons();
        base.Update();
    }

    void UpdateButtons()
    {
        if ( m_selectedObject != null )
        {
            // A proxy selectable, when present, decides whether A and B show, in place of the
            // selected object itself.
            UISelectable selectableToUse = m_selectedObject.selectableProxy;
            if (selectableToUse!= null)
            {
                ShowButton( m_aButton, selectableToUse.ClickAction != null);
                ShowButton( m_bButton, selectableToUse.CancelAction != null );
            }
            else
            {
                ShowButton( m_aButton, m_selectedObject.ClickAction != null );
                ShowButton( m_bButton, m_selectedObject.CancelAction != null );
            }
        }
        else
        {
            ShowButton( m_aButton, false );
            ShowButton( m_bButton, false );
        }    

        ShowButton( m_selectButton, m_selectButton.Action != null );
        ShowButton( m_yButton, m_yButton.Action != null );
        ShowButton( m_xButton, m_xButton.Action != null );
        // The right stick shows only when something is selected and that object reports
        // CanMoveFrom.
        ShowButton( m_rStick, m_selectedObject != null && m_selectedObject.CanMoveFrom );

        // Subscribe only while A or B is the sole visible button and this bar's selection is the
        // current one. Unsubscribe when either condition stops holding, so the generic handler
        // never stays attached.
        if ( IsOnlyVisibleButton( m_aButton ) || IsOnlyVisibleButton( m_bButton ) )
        {
            if ( !m_isWaitingForClick && UISelectionManager.CurrentSelection == m_selection )
            {
                m_isWaitingForClick = true;
                UIManager.Instance.OnGenericClick += OnSolitaryClick;
            }
            else if ( m_isWaitingForClick && UISelectionManager.CurrentSelection != m_selection )
            {
                m_isWaitingForClick = false;
                UIManager.Instance.OnGenericClick -= OnSolitaryClick;
            }
        }
        else if ( m_isWaitingForClick )
        {
            m_isWaitingForClick = false;
            UIManager.Instance.OnGenericClick -= OnSolitaryClick;
        }
    }

    /// <summary>
    /// Shared handler for both the click and the cancel event. It only marks the next generic click
    /// to be skipped.
    /// </summary>
    void OnSelectedObjectClicked( UISelectable a_selectable )
    {
        m_ignoreSolitaryClick = true;
    }

    /// <summary>
    /// If the selected object did not report its own click or cancel, run A when it is showing, and
    /// otherwise B. The flag is cleared after every generic click, so it suppresses at most one.
    /// </summary>
    void OnSolitaryClick()
    {
        if ( !m_ignoreSolitaryClick )
        {
            if ( m_aButton.IsShowing )
            {
                m_aButton.Action();
            }
            else
            {
                m_bButton.Action();
            }
        }

        m_ignoreSolitaryClick = false;
    }


    /// <summary>
    /// Re-runs the setter with the same object to re-notify listeners and refresh the A and B
    /// labels.
    /// </summary>
    public void Refresh()
    {
        SelectedObject = m_selectedObject;
    }
}
