/*
 * Passes when the presence of a running ActionHit on the entity's Actor matches m_isReacting. An
 * entity with no Actor counts as not reacting.
 */
using UnityEngine;

public class CombatFilterIsReacting : CombatFilter
{
    [SerializeField] 
    private bool m_isReacting = true;

    protected override bool Check(ICombatEffectContainer a_container, Targetable a_targetable)
    {
        Actor component = a_targetable.GetComponent<Actor>();

        if (component == null)
        {
            return !m_isReacting;
        }

        ActionHit action = component.GetRunningAction<ActionHit>();

        return (action != null) == m_isReacting;
    }
}
