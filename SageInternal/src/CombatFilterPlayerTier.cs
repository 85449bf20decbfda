/*
 * Passes when the container is a player attack whose Tier is the player's tier at index m_tier.
 * The entity is ignored, and containers that are not player attacks fail.
 */
using UnityEngine;

public class CombatFilterPlayerTier : CombatFilter
{
    [SerializeField] private int m_tier;

    protected override bool Check(ICombatEffectContainer a_container, Targetable a_targetable)
    {
        PlayerCombatAttack playerCombatAttack = a_container as PlayerCombatAttack;

        if (playerCombatAttack != null)
        {
            var tiers = PlayerController.Instance.Combat.Tiers;
            return tiers[m_tier] == playerCombatAttack.Tier;
        }

        return false;
    }
}
