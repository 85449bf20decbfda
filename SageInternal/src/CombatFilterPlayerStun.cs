/*
 * Passes when the container is the StunAttack of the PlayerCombat found above the attack's parent.
 * Other containers, or a missing PlayerCombat, fail, and the entity is ignored.
 */
using UnityEngine;

public class CombatFilterPlayerStun : CombatFilter
{
    protected override bool Check(ICombatEffectContainer a_container, Targetable a_targetable)
    {
        PlayerCombatAttack playerCombatAttack = a_container as PlayerCombatAttack;

        if (playerCombatAttack != null)
        {
            PlayerCombat playerCombat = ObjectUtils.GetParent<PlayerCombat>(playerCombatAttack.transform.parent);

            return playerCombat != null && playerCombat.StunAttack == playerCombatAttack;
        }

        return false;
    }
}
