/*
 * Passes when the player's Food is at least m_food, ignoring both the container and the entity.
 */
using UnityEngine;

public class CombatFilterPlayerFood : CombatFilter
{
    [SerializeField] private int m_food;

    protected override bool Check(ICombatEffectContainer a_container, Targetable a_targetable)
    {
        return Player.Instance.Food >= m_food;
    }
}
