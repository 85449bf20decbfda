/*
 * Switches menus as a unit. The static Transition hides the outgoing menu's child transitions and
 * any of its external transitions the incoming menu doesn't share, then closes it and updates the
 * pause state. It then shows the incoming menu's child transitions and new external transitions
 * after a stagger equal to the longest hide, and finally activates and opens that menu.
 * Transitions listed by both menus are left alone, so they stay on screen across the switch.
 * OnOpen saves each forced-auto transition's AutoShow flag and OnClose restores it from that saved
 * array, so each close must follow an open.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class Menu : MonoBehaviour
{
    /// <summary>
    /// Stack slot this menu lives in; its integer value also orders the fallback search in
    /// Transition, which scans lower values.
    /// </summary>
    [SerializeField] protected MenuManager.StackPriority m_priority;
    [SerializeField] private bool m_instantiatedOnDemand;
    /// <summary>
    /// Transitions outside this menu's children that are shown while it is open; entries the other
    /// menu in a switch also lists are not toggled.
    /// </summary>
    [SerializeField] private Transition[] m_externalTransitions;
    /// <summary>
    /// Transitions whose AutoShow is forced on while this menu is open and put back when it closes.
    /// </summary>
    [SerializeField] private Transition[] m_externalSetAutoTransitions;
    [SerializeField] private bool m_pauseOnOpen;
    [SerializeField] private bool m_deactivateOnHide = true;

    /// <summary>
    /// AutoShow of each m_externalSetAutoTransitions entry, captured by OnOpen at the same index
    /// and cleared by OnClose.
    /// </summary>
    private bool[] m_externalAutoState;
    /// <summary>
    /// Every Transition under this object, including inactive ones, gathered once in Awake.
    /// </summary>
    private Transition[] m_localTransitions;
    private bool m_isOpen;

    public bool InstantiatedOnDemand
    {
        get
        {
            return m_instantiatedOnDemand;
        }
    }

    public MenuManager.StackPriority Priority
    {
        get
        {
            return m_priority;
        }
    }

    public bool PauseOnOpen
    {
        get
        {
            return m_pauseOnOpen;
        }
    }

    public delegate void OnMenuTransitionHandler(Menu a_menu, bool a_showing);
    
    /// <summary>
    /// Raised by OnOpen and OnClose before m_isOpen changes, so Open still reports the old state
    /// inside the handler.
    /// </summary>
    public OnMenuTransitionHandler OnTransitionStart
    {
        get;
        set;
    }
    
    /// <summary>
    /// Raised from SetAnimatingFinished; a_showing is the inverse of its hide argument.
    /// </summary>
    public OnMenuTransitionHandler OnTransitionsComplete
    {
        get;
        set;
    }

    public bool Open
    {
        get
        {
            return m_isOpen;
        }
    }

    public virtual void OnOpen(float delay)
    {
        // Records each flag before forcing it on. Example: a transition with AutoShow false and
        // MenuShow true is shown after the delay, and on close it gets SetAutoHide and hides
        // again.
        m_externalAutoState = new bool[m_externalSetAutoTransitions.Length];
        for (int f = 0; f < m_externalSetAutoTransitions.Length; f++)
        {
            m_externalAutoState[f] = m_externalSetAutoTransitions[f].AutoShow;
            m_externalSetAutoTransitions[f].SetAutoShow(delay);
        }

        if (OnTransitionStart != null)
        {
            OnTransitionStart(this, true);
        }

        m_isOpen = true;
    }

    public virtual void OnClose(float a_delay)
    {
        for (int f = 0; f < m_externalSetAutoTransitions.Length; f++)
        {
            // Restores the saved flag: transitions that were auto-shown are re-shown after the
            // delay, and the rest are auto-hidden again, which hides any that are visible.
            if(m_externalAutoState[f])
            {
                m_externalSetAutoTransitions[f].SetAutoShow(a_delay);
            }
            else
            {
                m_externalSetAutoTransitions[f].SetAutoHide();
            }
        }

        m_externalAutoState = null;

        if (OnTransitionStart != null)
        {
            OnTransitionStart(this, false);
        }

        m_isOpen = false;
    }

    public virtual bool OnBack()
    {
        // Pops this menu's priority stack; returns false when no MenuManager instance exists.
        MenuManager menuManager = MenuManager.Instance;
        if (menuManager)
        {
            return menuManager.Pop(m_priority);
        }

        return false;
    }

    public virtual void Awake()
    {
        m_localTransitions = GetComponentsInChildren<Transition>(true);
    }
    
    public virtual void Start()
    {
        // A menu that is not current at its priority starts inactive, unless it stays active when
        // hidden or is created on demand.
        if (MenuManager.Instance.CurrentMenu(m_priority) != this && m_deactivateOnHide && !m_instantiatedOnDemand)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Deactivation happens before the callback, so when hiding with m_deactivateOnHide, listeners
    /// see the object already inactive.
    /// </summary>
    public void SetAnimatingFinished(bool hide)
    {
        if (m_deactivateOnHide && hide)
        {
            gameObject.SetActive(false);
        }

        if (OnTransitionsComplete != null)
        {
            OnTransitionsComplete(this, !hide);
        }
    }
        
    /// <summary>
    /// Either menu may be null; maxTweenTime returns the seconds until the last hide or show tween
    /// ends.
    /// </summary>
    public static void Transition(Menu from, Menu to, out float maxTweenTime)
    {
        maxTweenTime = 0;

        // Every child transition of the outgoing menu hides; each call returns its hide time and
        // the longest is kept.
        if(from != null && from.m_localTransitions != null)
        {
            foreach(Transition trans in from.m_localTransitions)
            {
                float tweenTime = trans.SetMenuHide();
                maxTweenTime = Mathf.Max(tweenTime, maxTweenTime);
            }
        }

        if (from != null)
        {
            System.Collections.Generic.IEnumerable<Transition> transitionList = null;
            
            // Only the outgoing menu's externals that the incoming menu lacks are hidden; Except
            // also drops duplicate entries.
            if (to != null)
            {
                // Find the transitions unique to the previous
                transitionList = from.m_externalTransitions.Except(to.m_externalTransitions);
            }
            else
            {
                // Find the current menus containers this time
                for (int c = (int)from.Priority - 1; c >= 0; --c)
                {
                    // Scans from the priority just below from's down to 0. The first current menu
                    // found acts as the one being returned to; e.g. closing a priority-2 menu with
                    // nothing at priority 1 compares against the priority-0 menu.
                    Menu currentMenu = MenuManager.Instance.CurrentMenu((MenuManager.StackPriority)c);

                    if (currentMenu != null)
                    {
                        transitionList = from.m_externalTransitions.Except(currentMenu.m_externalTransitions);
                        break;
                    }
                }
            }

            // Default
            if (transitionList == null)
                transitionList = from.m_externalTransitions;

            // If no lower menu was found, transitionList holds all of from's externals here, so
            // every one of them hides.
            foreach (Transition trans in transitionList)
            {
                float tweenTime = trans.SetMenuHide();
                maxTweenTime = Mathf.Max(tweenTime, maxTweenTime);
            }
        }

        // The stagger fixes the delay for everything shown next. E.g. hides of 0.3 and 0.5 give
        // 0.5; a 0.3 show then reports 0.8, and maxTweenTime becomes 0.8.
        float staggerTime = maxTweenTime;

        if (from != null)
        {
            // Closing uses the stagger as the delay for any external auto transitions it re-shows.
            from.OnClose(staggerTime);
        }

        // Pause is updated between the hide and show phases and depends only on the incoming menu.
        CheckPause(to);

        if (to != null && to.m_localTransitions != null)
        {
            foreach (Transition trans in to.m_localTransitions)
            {
                // The stagger delays each show, so incoming elements start only after the outgoing
                // ones finish hiding.
                float tweenTime = trans.SetMenuShow(staggerTime);
                maxTweenTime = Mathf.Max(tweenTime, maxTweenTime);
            }
        }

        if (to != null)
        {
            System.Collections.Generic.IEnumerable<Transition> transitionList;


            if (from == null)
            {
                transitionList = to.m_externalTransitions;
            }
            else
            {
                // Externals that from also lists are already shown and are skipped.
                transitionList = to.m_externalTransitions.Except(from.m_externalTransitions);
            }

            foreach (Transition trans in transitionList)
            {
                float tweenTime = trans.SetMenuShow(staggerTime);
                maxTweenTime = Mathf.Max(tweenTime, maxTweenTime);
            }
        }

        if (to != null)
        {
            // Menus that deactivate when hidden are reactivated before OnOpen runs.
            if (to.m_deactivateOnHide)
            {
                to.gameObject.SetActive(true);
            }
            to.OnOpen(staggerTime);
        }
    }

    /// <summary>
    /// Sets MenuManager's pause to whether the menu wants pausing, and a null menu unpauses; the
    /// flag is written only when it changes.
    /// </summary>
    public static void CheckPause(Menu a_menu)
    {
        if (MenuManager.Instance.Paused)
        {
            if ( a_menu == null || !a_menu.PauseOnOpen)
            {
                MenuManager.Instance.Paused = false;
            }
        }
        else
        {
            if (a_menu != null && a_menu.PauseOnOpen)
            {
                MenuManager.Instance.Paused = true;
            }
        }
    }
}
