/*
 * Passes when the ducking state of the entity's running dodge action matches m_isDucking. An
 * entity with no Actor, or with no running ActionDodge, counts as not ducking.
 */
using UnityEngine;

public class CombatFilterIsDucking : CombatFilter
{
    [SerializeField] private bool m_isDucking = true;

    protected override bool Check(ICombatEffectContainer a_container, Targetable a_targetable)
    {
        Actor component = a_targetable.GetComponent<Actor>();

        if (component == null)
        {
            return !m_isDucking;
        }

        ActionDodge action = component.GetRunningAction<ActionDodge>();

        if (action == null)
        {
            return !m_isDucking;
        }

        return action.IsDucking == m_isDucking;
    }
}
