/*
 * Base for controller button bars, holding twelve configurable button slots, each with a group
 * object, a label, a showing flag and an optional action. Subclasses choose which buttons show
 * through ShowButton before calling base.Update. Update then slides the bar in or out through the
 * required Transition component, raises OnButtonVisibilityChanged when any button changed, and,
 * while visible, maps Select, X, Y and bumper input from cInput or InControl to the matching
 * actions.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using InControl;

[RequireComponent( typeof(Transition) )]
public abstract class NavBar : MonoBehaviour
{
    public delegate void ButtonVisibilityDelegate( NavBar a_navBar );
    
    /// <summary>
    /// When false, AdjustVisibility never drives the Transition, so hiding is left to other code.
    /// </summary>
    [SerializeField] bool m_autoHide = true;
    [SerializeField] protected UISprite m_background;
    [SerializeField] protected NavBarButton
        m_aButton,
        m_bButton,
        m_xButton,
        m_yButton,
        m_startButton,
        m_selectButton,
        m_rButton,
        m_rTrigger,
        m_lButton,
        m_lTrigger,
        m_rStick,
        m_lStick;
    
    [SerializeField] protected UILabel m_title;
    [SerializeField] bool m_activeInShop;
    [SerializeField] bool m_activeWhilePaused;

    /// <summary>
    /// IsShowing mirrors the last value passed to Show. Visibility checks read this flag, not the
    /// object's active state.
    /// </summary>
    [Serializable]
    public class NavBarButton
    {
        public Transform Group;
        public UILabel Label;
        public bool IsShowing;
        public System.Action Action;

        public void Show( bool a_show )
        {
            NGUITools.SetActive( Group.gameObject, a_show );
            IsShowing = a_show;
        }
    }

    /// <summary>
    /// Hidden when no button shows, when paused and not allowed while paused, or when in the
    /// GameState_Level_Play state with a shop present and not allowed in the shop.
    /// </summary>
    protected virtual bool IsHidden
    {
        get
        {
            return 
                AllButtonsHidden ||
                (
                    !m_activeWhilePaused && 
                    MenuManager.Instance.Paused
                ) ||
                (
                    !m_activeInShop && 
                    Game.Instance.ActiveGameState is GameState_Level_Play && 
                    Shop.Instance != null
                );
        }
    }

    ButtonVisibilityDelegate m_onButtonVisibilityChanged;
    public ButtonVisibilityDelegate OnButtonVisibilityChanged { get { return m_onButtonVisibilityChanged; } set { m_onButtonVisibilityChanged = value; } }

    Transition m_transition;
    public string TitleText { set { m_title.text = value; } }

    public bool AllButtonsHidden
    {
        get
        {
            return AllButtons.All( b => !b.IsShowing );
        }
    }

    /// <summary>
    /// Lists all twelve button fields, so the all-hidden and only-visible checks cover every slot.
    /// </summary>
    IEnumerable<NavBarButton> AllButtons
    {
        get
        {
            yield return m_aButton;
            yield return m_bButton;
            yield return m_xButton;
            yield return m_yButton;
            yield return m_startButton;
            yield return m_selectButton;
            yield return m_lStick;
            yield return m_rStick;
            yield return m_rButton;
            yield return m_lButton;
            yield return m_rTrigger;
            yield return m_lTrigger;
        }
    }

    void Awake()
    {
        m_transition = GetComponent<Transition>();
    }



    protected virtual void Start()
    {

    }

    /// <summary>
    /// Set by ShowButton and cleared each Update after the event is raised, so the event fires at
    /// most once per frame.
    /// </summary>
    bool m_buttonVisibilityChanged;
    protected virtual void Update()
    {
        AdjustVisibility();

        if ( m_buttonVisibilityChanged && m_onButtonVisibilityChanged != null ) 
        { 
            m_onButtonVisibilityChanged( this ); 
        }
        m_buttonVisibilityChanged = false;

        // Only Select, X, Y and the bumpers are polled here. A, B and Start run only through their
        // public press methods or other handlers.
        if ( !IsHidden )
        {
            var inputDevice = InControl.InputManager.ActiveDevice;

            if ( cInput.GetButtonDown( "Select" ) || inputDevice.GetControl(InputControlType.Select).WasPressed || inputDevice.GetControl(InputControlType.Back).WasPressed )
            {
                SelectButtonPress();
            }
            if ( cInput.GetButtonDown( "X" ) || inputDevice.Action3.WasPressed ) XButtonPress();
            if ( cInput.GetButtonDown( "Info" ) || inputDevice.Action4.WasPressed ) YButtonPress();
            if ( cInput.GetButtonDown( "Prev" ) || inputDevice.LeftBumper.WasPressed ) LeftBumperPress();
            if ( cInput.GetButtonDown( "Next" ) || inputDevice.RightBumper.WasPressed) RightBumperPress();
        }
    }

    void AdjustVisibility()
    {
        if ( m_autoHide )
        {
            if ( IsHidden ) m_transition.SetAutoHide();
            else m_transition.SetAutoShow();
        }
    }

    /// <summary>
    /// The change flag is set only on a real change, but Show is always called, so the group's
    /// active state is reapplied every time.
    /// </summary>
    public void ShowButton( NavBarButton a_button, bool a_show )
    {
        if ( a_button.IsShowing != a_show ) m_buttonVisibilityChanged = true;
        a_button.Show( a_show );
    }

    public void AButtonPress()
    {
        if ( m_aButton.Action != null ) m_aButton.Action();
    }

    public void BButtonPress()
    {
        if ( m_bButton.Action != null ) m_bButton.Action();
    }

    public void XButtonPress()
    {
        if ( m_xButton.Action != null ) m_xButton.Action();
    }

    public void YButtonPress()
    {
        if ( m_yButton.Action != null ) m_yButton.Action();
    }

    public void StartButtonPress()
    {
        if ( m_startButton.Action != null ) m_startButton.Action();
    }

    public void SelectButtonPress()
    {
        if ( m_selectButton.Action != null ) m_selectButton.Action();
    }

    public void LeftBumperPress()
    {
        if ( m_lButton.Action != null ) m_lButton.Action();
    }

    public void RightBumperPress()
    {
        if ( m_rButton.Action != null ) m_rButton.Action();
    }

    /// <summary>
    /// True when a_button is showing and every other slot is hidden.
    /// </summary>
    protected bool IsOnlyVisibleButton( NavBarButton a_button )
    {
        return a_button.IsShowing && AllButtons.All( b => b == a_button || !b.IsShowing );
    }
}
