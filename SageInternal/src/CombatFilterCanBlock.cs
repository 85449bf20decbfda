/*
 * Passes when the entity's Controller CanBlock value equals m_canBlock. An entity with no
 * Controller counts as unable to block.
 */
using UnityEngine;

public class CombatFilterCanBlock : CombatFilter
{
    [SerializeField] private bool m_canBlock = true;

    protected override bool Check(ICombatEffectContainer a_container, Targetable a_targetable)
    {
        Controller component = a_targetable.GetComponent<Controller>();

        if (component == null)
        {
            return !m_canBlock;
        }

        return component.CanBlock == m_canBlock;
    }
}
