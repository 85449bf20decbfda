/*
 * Passes when the container is a CombatEffectProxy whose ProxyPrefab is a CombatProxyProjectile.
 * Every other container, including null, fails.
 */
using UnityEngine;

public class CombatFilterProjectile : CombatFilter
{
    protected override bool Check(ICombatEffectContainer a_container, Targetable a_targetable)
    {
        CombatEffectProxy combatEffectProxy = a_container as CombatEffectProxy;

        if (combatEffectProxy != null)
        {
            var projectile = combatEffectProxy.ProxyPrefab as CombatProxyProjectile;
            return projectile != null;
        }

        return false;
    }
}
