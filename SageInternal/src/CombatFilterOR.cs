/*
 * Passes as soon as any child filter passes, and fails when none do, including when there are no
 * children.
 */
using UnityEngine;

public class CombatFilterOR : CombatFilterGroup
{
    protected override bool Check(ICombatEffectContainer a_container, Targetable a_targetable)
    {
        foreach( CombatFilter filter in Filters )
        {
            if ( filter.DoCheck(a_container, a_targetable) )
            {
                return true;
            }
        }
        return false;
    }
}
