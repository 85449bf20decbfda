/*
 * Keeps an ordered list of menus for one priority, with the last element being the visible menu,
 * plus a one-entry history of the last pushed menu. Every push or pop starts a Menu.Transition
 * between the outgoing and incoming menus, and the returned duration becomes a timer that blocks
 * further operations until Update counts it down. SetTransitionFinished finalizes both menus and
 * destroys the outgoing one when it was instantiated on demand. A zero duration finishes the
 * transition at once.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class MenuStack
{
    [SerializeField] MenuManager.StackPriority m_priority;

    /// <summary>
    /// Time the top menu has been open. MenuManager adds to it, and it resets to zero when an
    /// outgoing menu finishes.
    /// </summary>
    float m_menuOpenTime;

    /// <summary>
    /// Remaining transition time. Any positive value makes IsBlocked true.
    /// </summary>
    float m_transitionTimer;
    Menu m_transitionInMenu;
    Menu m_transitionOutMenu;

    public List<Menu> Stack { get { return m_stack; } }

    List<Menu> m_stack = new List<Menu>();
    List<Menu> m_history = new List<Menu>();
    /// <summary>
    /// With a length of 1, m_history only ever holds the most recently pushed menu.
    /// </summary>
    int m_historyLength = 1;

    public MenuManager.StackPriority Priority
    {
        get { return m_priority; }
    }

    public float MenuOpenTime
    {
        get
        {
            return m_menuOpenTime;
        }
        set
        {
            m_menuOpenTime = value;
        }
    }

    public bool IsBlocked
    {
        get
        {
            return m_transitionTimer > 0f;
        }
    }

    public Menu LastMenu
    {
        get
        {
            if ( m_history.Count > 0 )
            {
                return m_history[m_history.Count - 1];
            }
            return null;
        }
    }

    /// <summary>
    /// Counts the timer down and finishes the transition on the frame it reaches zero or below.
    /// </summary>
    public void Update( float delta )
    {
        if ( m_transitionTimer > 0f )
        {
            m_transitionTimer -= delta;
            if ( m_transitionTimer <= 0f )
            {
                SetTransitionFinished();
            } 
        }
    }

    /// <summary>
    /// The incoming menu is finalized with false and the outgoing menu with true. Only the outgoing
    /// reference is cleared, and the open-time reset happens only when there was an outgoing menu.
    /// </summary>
    public void SetTransitionFinished()
    {
        if ( m_transitionInMenu )
        {
            m_transitionInMenu.SetAnimatingFinished( false );
        }

        if ( m_transitionOutMenu )
        {
            m_transitionOutMenu.SetAnimatingFinished( true );

            if ( m_transitionOutMenu.InstantiatedOnDemand )
            {
                UnityEngine.Object.Destroy(m_transitionOutMenu.gameObject);
            }

            m_menuOpenTime = 0;
            m_transitionOutMenu = null;
        }
    }

    public Menu CurrentMenu()
    {
        return m_stack.Count == 0 ? null : m_stack[ m_stack.Count - 1 ];
    }

    /// <summary>
    /// Refused while blocked or empty. The next menu may be null when the last menu is popped.
    /// </summary>
    public bool Pop()
    {
        if ( !IsBlocked && m_stack.Count > 0 )
        {
            var previousMenu = CurrentMenu();
            m_stack.RemoveAt( m_stack.Count - 1 );

            var nextMenu = CurrentMenu();

            m_transitionOutMenu = previousMenu;
            m_transitionInMenu = nextMenu;
            Menu.Transition( previousMenu, nextMenu, out m_transitionTimer );
            if ( m_transitionTimer == 0 ) SetTransitionFinished();
            return true;
        }
        return false;
    }


    /// <summary>
    /// Refused if push is already somewhere in the stack. The top is replaced, or push is simply
    /// added when the stack is empty.
    /// </summary>
    public bool PopAndPush(Menu push)
    {
        if (!IsBlocked && !m_stack.Contains(push))
        {
            var previousMenu = CurrentMenu();

            if (m_stack.Count > 0)
            {
                m_stack.RemoveAt(m_stack.Count - 1);
            }

            m_transitionOutMenu = previousMenu;
            m_transitionInMenu = push;

            Menu.Transition(previousMenu, push, out m_transitionTimer);

            m_stack.Add(push);
            AddToHistory(push);
            if (m_transitionTimer == 0) SetTransitionFinished();
            return true;
        }
        return false;
    }


    /// <summary>
    /// Requires popTo in the stack and push absent. With [A, B, C], popTo A and push D: C is
    /// removed as the outgoing menu, and B is removed and destroyed now if it was created on
    /// demand. The result is [A, D].
    /// </summary>
    public bool PopToAndPush(Menu popTo, Menu push)
    {
        if (!IsBlocked && m_stack.Count > 0 && m_stack.Contains(popTo) && !m_stack.Contains(push))
        {
            var previousMenu = CurrentMenu();

            // The top menu is removed without destroying it, because it is the outgoing menu and
            // SetTransitionFinished handles its destruction.
            if (CurrentMenu() != popTo)
            {
                m_stack.RemoveAt(m_stack.Count - 1);
            }
            while (CurrentMenu() != popTo)
            {
                if (m_stack[m_stack.Count - 1].InstantiatedOnDemand)
                {
                    UnityEngine.Object.Destroy(m_stack[m_stack.Count - 1].gameObject);
                }
                m_stack.RemoveAt(m_stack.Count - 1);
            }


            m_transitionOutMenu = previousMenu;
            m_transitionInMenu = push;

            Menu.Transition(previousMenu, push, out m_transitionTimer);

            m_stack.Add(push);
            AddToHistory(push);
            if (m_transitionTimer == 0) SetTransitionFinished();
            return true;

        }
        return false;
    }



    /// <summary>
    /// Returns true without any change when menu is already on top. Menus between the top and the
    /// target are destroyed immediately when created on demand.
    /// </summary>
    public bool PopTo( Menu menu )
    {
        if ( !IsBlocked && m_stack.Count > 0 && m_stack.Contains( menu ) )
        {
            if ( CurrentMenu() != menu )
            {
                var previousMenu = CurrentMenu();

                m_stack.RemoveAt(m_stack.Count - 1);
                var nextMenu = CurrentMenu();

                while (nextMenu != menu)
                {
                    if (m_stack[m_stack.Count - 1].InstantiatedOnDemand)
                    {
                        UnityEngine.Object.Destroy(m_stack[m_stack.Count - 1].gameObject);
                    }
                    m_stack.RemoveAt(m_stack.Count - 1);
                    nextMenu = CurrentMenu();
                }


                m_transitionOutMenu = previousMenu;
                m_transitionInMenu = nextMenu;

                Menu.Transition( previousMenu, nextMenu, out m_transitionTimer );

                if ( m_transitionTimer == 0 ) SetTransitionFinished();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// force zeroes the timer and clears the incoming menu before finishing, so only the outgoing
    /// side is finalized and the push can proceed.
    /// </summary>
    public bool Push( Menu menu, bool force = false )
    {
        if ( force )
        {
            m_transitionTimer = 0;
            m_transitionInMenu = null;
            SetTransitionFinished();
        }

        if ( !IsBlocked )
        {
            // Pushing the menu already on top succeeds without a transition. A menu deeper in the
            // stack can still be pushed again.
            if ( menu != CurrentMenu() )
            {
                m_transitionOutMenu = CurrentMenu();
                m_transitionInMenu = menu;
                
                Menu.Transition( CurrentMenu(), menu, out m_transitionTimer );
                m_stack.Add( menu );
                AddToHistory(menu);

                if ( m_transitionTimer == 0 ) SetTransitionFinished();
            }
            return true;
        }

        return false;
    }

    public bool StackContains(Menu menu)
    {
        return (m_stack.Contains(menu));
    }

    /// <summary>
    /// The index is clamped to 0 through Count, so out-of-range values insert at either end.
    /// </summary>
    public void Inject( Menu menu, int index )
    {
        m_stack.Insert( Mathf.Clamp( index, 0, m_stack.Count ), menu );
    }

    private void AddToHistory( Menu a_menu )
    {
        m_history.Add(a_menu);

        if (m_history.Count > m_historyLength) m_history.RemoveAt(0);
    }
}
