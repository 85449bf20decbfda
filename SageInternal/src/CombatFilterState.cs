/*
 * Passes when the entity is in any of the selected states, combining the chosen checks with OR.
 * The entity must have both a Controller and a Destroyable; if it lacks either, or is null, the
 * filter fails.
 */
using UnityEngine;

public class CombatFilterState : CombatFilter
{
    /// <summary>
    /// Each value is a single bit, so several states can be selected at once in m_states.
    /// </summary>
    public enum State
    {
        Dead    = 1,
        Stunned = 2,
        Prone   = 4,
        Frozen  = 8
    }

    [SerializeField] 
    [HideInInspector] 
    private State m_states;

    #region Properties

    public State States
    {
        get { return m_states; }
        set { m_states = value; }
    }

    #endregion

    protected override bool Check(ICombatEffectContainer a_container, Targetable a_targetable)
    {
        if (a_targetable == null)
        {
            return false;
        }

        Controller controller = a_targetable.GetComponent<Controller>();

        if (controller == null)
        {
            return false;
        }

        Destroyable destroyable = a_targetable.GetComponent<Destroyable>();

        if (destroyable == null)
        {
            return false;
        }

        // Because the result starts false, an empty selection fails. For example, Dead|Frozen
        // passes if the entity is either dead or frozen.
        bool result = false;

        if ((m_states & State.Dead) != 0)
        {
            result |= destroyable.IsDead;
        }

        if ((m_states & State.Stunned) != 0)
        {
            result |= controller.IsStunned(0.0f);
        }

        if ((m_states & State.Prone) != 0)
        {
            result |= controller.IsProne(0.0f);
        }

        if ((m_states & State.Frozen) != 0)
        {
            result |= controller.IsFrozen(0.0f);
        }

        return result;
    }
}
