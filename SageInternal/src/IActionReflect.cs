/*
 * Contract for actions that can deflect a projectile: test it, react, choose its target.
 */
using UnityEngine;

public interface IActionReflect
{
    bool CanReflect(CombatProxyProjectile a_projectile);
    void OnReflect(CombatProxyProjectile a_projectile);

    Targetable GetReflectTarget(CombatProxyProjectile a_projectile);
}
