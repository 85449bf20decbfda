/*
 * Passes only when every child filter passes, stopping at the first failure. With no children it
 * passes.
 */
using UnityEngine;

public class CombatFilterAND : CombatFilterGroup
{
    protected override bool Check(ICombatEffectContainer a_container, Targetable a_targetable)
    {
        foreach (CombatFilter filter in Filters)
        {
            if (filter.DoCheck(a_container, a_targetable) == false)
            {
                return false;
            }
        }
        return true;
    }
}
