/*
 * Passes when the container is a PlayerCombatAttack whose parent carries a PlayerCombatCounter.
 * The entity is ignored, and any other container fails.
 */
using UnityEngine;

public class CombatFilterPlayerCounter : CombatFilter
{
    protected override bool Check(ICombatEffectContainer a_container, Targetable a_targetable)
    {
        PlayerCombatAttack playerCombatAttack = a_container as PlayerCombatAttack;

        if (playerCombatAttack != null)
        {
            return playerCombatAttack.transform.parent.GetComponent<PlayerCombatCounter>() != null;
        }

        return false;
    }
}
