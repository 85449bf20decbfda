/*
 * Passes when the container is the ProneAttack of the PlayerCombat found by searching upward from
 * the attack's parent. Any other container fails, as does a missing PlayerCombat.
 */
using UnityEngine;

public class CombatFilterPlayerProne : CombatFilter
{
    protected override bool Check(ICombatEffectContainer a_container, Targetable a_targetable)
    {
        PlayerCombatAttack playerCombatAttack = a_container as PlayerCombatAttack;
    
        if ( playerCombatAttack != null )
        {
            PlayerCombat playerCombat = ObjectUtils.GetParent<PlayerCombat>(playerCombatAttack.transform.parent);

            return playerCombat != null && playerCombat.ProneAttack == playerCombatAttack;
        }

        return false;
    }
}
