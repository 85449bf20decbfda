/*
 * Base for the states that Game swaps through ActiveGameState: Enter pushes the state's initial
 * menu and then runs OnEnter, and Exit calls PopTo with that menu and then runs OnExit, both
 * skipping menus on dev runs.
 */
using UnityEngine;

public abstract class GameState : MonoBehaviour
{
    [SerializeField] private Menu m_initialMenu;
    protected virtual Menu InitialMenu { get { return m_initialMenu; } }

    public virtual bool CanTimeScaleChange { get { return true; } }

    public void Enter()
    {
        if (!Game.IsDevRun)
        {
            MenuManager.Instance.Push(InitialMenu, true);
        }
        OnEnter();
    }

    protected abstract void OnEnter();

    public void Exit()
    {
        if (!Game.IsDevRun)
        {
            MenuManager.Instance.PopTo(InitialMenu);
        }
        OnExit();
    }

    protected abstract void OnExit();
}
