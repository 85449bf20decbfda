/*
 * Passes only when no child filter passes, stopping at the first child that does. With no children
 * it passes.
 */
using UnityEngine;

public class CombatFilterNOT : CombatFilterGroup
{
    protected override bool Check(ICombatEffectContainer a_container, Targetable a_targetable)
    {
        foreach (CombatFilter filter in Filters)
        {
            if ( filter.DoCheck(a_container, a_targetable) )
            {
                return false;
            }
        }
        return true;
    }
}
