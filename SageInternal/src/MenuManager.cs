/*
 * Holds one menu stack per priority, sorted so that a later index means a higher priority, and
 * exposes a single static instance. Push, pop and back requests are routed to a stack by the
 * menu's or the caller's priority, and are refused while any higher stack holds a menu. Each frame
 * the stacks advance their transitions by real time, only the topmost non-empty stack accrues open
 * time, and a Pause button press opens the pause menu. Pausing sets Time.timeScale to zero, which
 * is why transitions and tweens run on unscaled time.
 */
using InControl;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// The numeric values set the stack order after sorting, so Dialogue sits above Secondary,
    /// which sits above Primary.
    /// </summary>
    public enum StackPriority
    {
        Primary     = 0,
        Secondary   = 1,
        Dialogue    = 2
    }

    /// <summary>
    /// Assigned in Awake; reads before then return null.
    /// </summary>
    private static MenuManager m_instance;
    public static MenuManager Instance
    {
        get
        {
            return m_instance;
        }
    }

    [SerializeField] List<MenuStack> m_menuStacks = new List<MenuStack>();

    [SerializeField] Dialogue m_defaultBlockingDialogue;
    public Dialogue DefaultBlockingDialogue        { get { return m_defaultBlockingDialogue  ; } }
    [SerializeField] Dialogue m_defaultOneButtonDialogue;
    public Dialogue DefaultOneButtonDialogue{ get { return m_defaultOneButtonDialogue ; } }
    [SerializeField] Dialogue m_defaultTwoButtonDialogue;
    public Dialogue DefaultTwoButtonDialogue{ get { return m_defaultTwoButtonDialogue ; } }
    [SerializeField] Transform m_dialogueRoot;
    [SerializeField] Menu m_pauseMenu;
    [SerializeField] Menu m_controlsMenu;
    public Menu ControlsMenu { get { return m_controlsMenu; } }
    [SerializeField] Menu m_settingsMenu;
    public Menu SettingsMenu { get { return m_settingsMenu; } }
    [SerializeField] Menu m_deckBuilderDefaultMenu;
    public Menu DeckBuilderDefaultMenu { get { return m_deckBuilderDefaultMenu; } }
    [SerializeField] Menu m_deckBuilderSelectModeMenu;
    public Menu DeckBuilderSelectModeMenu { get { return m_deckBuilderSelectModeMenu; } }
    [SerializeField] Menu m_deckBuilderEvaluateMenu;
    public Menu DeckbBuilderEvaluateMenu{ get { return m_deckBuilderEvaluateMenu; } }
    [SerializeField] Menu m_deckBuilderInspectMenu;
    public Menu DeckBuilderInspectMenu { get { return m_deckBuilderInspectMenu; } }
    [SerializeField] Menu m_upgradeMenu;
    public Menu UpgradeMenu { get { return m_upgradeMenu; } }
	[SerializeField] Menu m_shopMenu;
	public Menu ShopMenu { get { return m_shopMenu; } }
    [SerializeField] PauseMenuManager m_pauseMenuManager;
    public PauseMenuManager PauseMenuManager { get { return m_pauseMenuManager; } }

    /// <summary>
    /// Pausing zeroes Time.timeScale. Unpausing restores Game.Instance.TimeScale rather than 1.
    /// </summary>
    bool m_paused;
    public bool Paused 
    { 
        get
        {
            return m_paused;
        }
        set
        {
            m_paused = value;
            Time.timeScale = m_paused ? 0.0f : Game.Instance.TimeScale;
        } 
    }

    public Transform DialogueRoot { get { return m_dialogueRoot; } }

    /// <summary>
    /// True while any stack still has a transition timer running.
    /// </summary>
    public bool IsBlocked
    {
        get
        {
            foreach ( MenuStack menuStack in m_menuStacks )
            {
                if ( menuStack.IsBlocked )
                {
                    return true;
                }
            }
            return false;
        }
    }

    void Awake()
    {
        m_instance = this;
            
        Array priorities = Enum.GetValues( typeof( StackPriority ) );
        for (int i = priorities.Length - 1; i >= 0; i--)
        {   
            StackPriority priority = (StackPriority)priorities.GetValue(i);
            int count = m_menuStacks.Count( s => s.Priority == priority );
        }

        // Sorts the serialized stacks by priority value. CheckPriority and OnStackPopped depend on
        // index order matching priority order.
        m_menuStacks = m_menuStacks.OrderBy( s => s.Priority ).ToList();

        Go.defaultUpdateType = GoUpdateType.TimeScaleIndependentUpdate; // unscaled time (TimeScale is set to 0 for instance while the game is paused)
    }

    void Update()
    {
        // NGUI's RealTime delta keeps menu transitions moving while timeScale is zero.
        float deltaTime = RealTime.deltaTime;
        foreach ( MenuStack menuStack in m_menuStacks )
        {
            menuStack.Update( deltaTime );
        }

        // Scans from the highest priority down and adds time only to the first stack that has a
        // menu showing.
        for ( int i = m_menuStacks.Count - 1; i >= 0; i-- )
        {
            var menuStack = m_menuStacks[i];
            var menu = menuStack.CurrentMenu();
            if ( menu != null )
            {
                menuStack.MenuOpenTime += deltaTime;
                break;
            }
        }

        // Pause triggers on the cInput Pause button or the Start control being held, but only
        // while not already paused and not in the GameState_Level_Out state.
        if (!Instance.Paused)
        {
            if (cInput.GetButtonDown("Pause") || InControl.InputManager.ActiveDevice.GetControl(InputControlType.Start).IsPressed)
            {
                if (!(Game.Instance.ActiveGameState is GameState_Level_Out))
                {
                    m_pauseMenuManager.SetState(PauseMenuManager.State.StateName.Pause);
                }
            }
        }
    }


    /// <summary>
    /// FindIndex gives -1 when no serialized stack has the priority. Every caller indexes the list
    /// with the result, so each priority in use needs a stack.
    /// </summary>
    public int GetStackIndex( StackPriority a_priority )
    {
        int stackIndex = m_menuStacks.FindIndex(s => s.Priority == a_priority);
        return stackIndex;
    }

    public MenuStack GetStack( StackPriority a_priority )
    {
        int stackIndex = GetStackIndex( a_priority );
        return m_menuStacks[stackIndex];
    }

    /// <summary>
    /// True only if every stack above a_index is empty. For example, with stacks at 0, 1 and 2 and
    /// a dialogue open on stack 2, a check for index 0 hits stack 2 and returns false.
    /// </summary>
    bool CheckPriority( int a_index )
    {
        for ( int i = m_menuStacks.Count - 1; i > a_index; i-- )
        {
            var menuStack = m_menuStacks[i];
            if ( menuStack.CurrentMenu() != null )
            {
                return false;
            }
        }
        return true;
    }

    public Menu CurrentMenu( StackPriority a_priority )
    {
        int stackIndex = GetStackIndex( a_priority );
        var menu = m_menuStacks[stackIndex].CurrentMenu();
        return menu;
    }

    /// <summary>
    /// Only a successful pop triggers OnStackPopped, which may re-check pause state once the stack
    /// is empty.
    /// </summary>
    public bool Pop( StackPriority a_priority )
    {
        int stackIndex = GetStackIndex( a_priority );
        if ( !CheckPriority( stackIndex ) ) return false; // Don't operate if a higher priority menu is currently open

        var menuStack = m_menuStacks[stackIndex];
        bool success = menuStack.Pop();
        
        if ( success ) OnStackPopped( menuStack );
        
        return success;
    }

    /// <summary>
    /// Uses a_popTo's priority to choose the stack. Unlike Pop and PopTo, it does not run
    /// OnStackPopped, since the stack always ends with the pushed menu.
    /// </summary>
    public bool PopToAndPush(Menu a_popTo, Menu a_push )
    {
        int stackIndex = GetStackIndex( a_popTo.Priority );
        if ( !CheckPriority( stackIndex ) ) return false; // Don't operate if a higher priority menu is currently open

        var menuStack = m_menuStacks[stackIndex];
        bool success = menuStack.PopToAndPush(a_popTo,a_push);

        return success;
    }


    public bool PopTo( Menu a_menu )
    {
        int stackIndex = GetStackIndex( a_menu.Priority );
        if ( !CheckPriority( stackIndex ) ) return false; // Don't operate if a higher priority menu is currently open

        var menuStack = m_menuStacks[stackIndex];
        bool success = menuStack.PopTo( a_menu );
        
        if ( success ) OnStackPopped( menuStack );
        
        return success;
    }


    /// <summary>
    /// force is passed to the stack, where it ends a running transition first. The higher-priority
    /// check still applies.
    /// </summary>
    public bool Push( Menu a_menu, bool force = false )
    {
        int stackIndex = GetStackIndex( a_menu.Priority );
        if ( !CheckPriority( stackIndex ) ) return false; // Don't operate if a higher priority menu is currently open

        var success = m_menuStacks[stackIndex].Push( a_menu, force );
        return success;
    }


    /// <summary>
    /// Delegates the back action to the current menu's own OnBack. False when the stack is empty or
    /// a higher stack is occupied.
    /// </summary>
    public bool MenuBack( StackPriority a_priority )
    {
        int stackIndex = GetStackIndex( a_priority );
        if ( !CheckPriority( stackIndex ) ) return false; // Don't operate if a higher priority menu is currently open
        
        var currentMenu = m_menuStacks[stackIndex].CurrentMenu();
        if ( currentMenu != null )
        {
            return currentMenu.OnBack();
        }
        return false;
    }


    /// <summary>
    /// Membership check only, with no priority gating.
    /// </summary>
    public bool StackContains(Menu a_menu)
    {
        int stackIndex = GetStackIndex(a_menu.Priority);
        return m_menuStacks[stackIndex].StackContains(a_menu);
    }


    public bool PopAndPush(Menu a_menu)
    {
        int stackIndex = GetStackIndex(a_menu.Priority);
        if (!CheckPriority(stackIndex)) return false; // Don't operate if a higher priority menu is currently open

        var success = m_menuStacks[stackIndex].PopAndPush(a_menu);
        return success;
    }


    /// <summary>
    /// Inserts without a priority check or a transition. The stack clamps the index.
    /// </summary>
    public void InjectMenu( Menu a_menu, int a_index )
    {
        int stackIndex = GetStackIndex( a_menu.Priority );
        m_menuStacks[stackIndex].Inject( a_menu, a_index );
    }


    public void EnsurePopAndPush( Menu a_menu )
    {
        StartCoroutine( DoEnsurePopAndPush( a_menu ) );
    }

    /// <summary>
    /// Polls once per frame until no stack is transitioning, then attempts PopAndPush, which can
    /// still return false on the priority check.
    /// </summary>
    public IEnumerator DoEnsurePopAndPush( Menu a_menu )
    {
        while ( IsBlocked ) yield return null;
        PopAndPush( a_menu );
    }

    /// <summary>
    /// The dialogue is created under the dialogue root, pushed onto the stack for its own priority,
    /// and then given selection focus.
    /// </summary>
    public Dialogue ShowDialogue( Dialogue a_prefab )
    {
        Dialogue newDialogue = ObjectUtils.Instantiate<Dialogue>( a_prefab, m_dialogueRoot );
        Push( newDialogue );
        FocusDialogue( newDialogue );
        return newDialogue;
    }

    public void FocusDialogue( Dialogue a_dialogue )
    {
        // If this is a nested menu, lock the currently selected group before adding this one
        // The user will only be able to move onto this new group, and when this new group is popped off, the previous group will be restored
        UISelectionManager.Dialogue.UnlockGroup();
        UISelectionManager.Dialogue.SetSelectableGroup( a_dialogue.SelectableGroup, true, true );
    }

    /// <summary>
    /// Runs only when the pop emptied the stack. It walks from that stack's index downward to the
    /// nearest stack with a menu and lets Menu.CheckPause act on it. For example, emptying Dialogue
    /// while Primary shows a menu checks that Primary menu.
    /// </summary>
    void OnStackPopped( MenuStack a_stack )
    {
        if ( a_stack.Stack.Count == 0 )
        {
            for ( int i = GetStackIndex( a_stack.Priority ); i >= 0; i-- )
            {
                var menuStack = m_menuStacks[i];
                var menu = menuStack.CurrentMenu();

                if ( menu != null )
                {
                    Menu.CheckPause( menu );
                    break;
                }
            }
        }
    }
}
