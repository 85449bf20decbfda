/*
 * Decides whether an effect came from the Equipment that this filter sits under; Start finds that
 * Equipment once by walking up from the parent transform. A direct match with the top container
 * passes. Otherwise the rule depends on the kind of equipment: weapons accept tiered or counter
 * player attacks and ability-category effects, shields accept the player's stun attack, and
 * artifacts accept artifact-category effects.
 */
using UnityEngine;

public class CombatFilterFromEquipment : CombatFilter
{
    private Equipment m_equipment;

    #region MonoBehaviour functions

    private void Start()
    {
        m_equipment = ObjectUtils.GetParent<Equipment>(transform.parent);
    }

    #endregion

    protected override bool Check(ICombatEffectContainer a_container, Targetable a_targetable)
    {
        ICombatEffectContainer container = CombatUtils.GetTopContainer(a_container);

        if (container == m_equipment)
        {
            return true;
        }

        if (m_equipment is Weapon)
        {
            if (container is PlayerCombatAttack)
            {
                PlayerCombatAttack playerCombatAttack = container as PlayerCombatAttack;

                // A non-null Tier marks a tiered attack, and a PlayerCombatCounter on the attack's
                // parent marks a counter attack; either one is enough to pass.
                return playerCombatAttack.Tier != null || playerCombatAttack.transform.parent.GetComponent<PlayerCombatCounter>() != null;
            }
            else if (container != null && container.Category == CombatCategory.Ability)
            {
                return true;
            }
        }
        else if (m_equipment is Shield)
        {
            if (container is PlayerCombatAttack)
            {
                PlayerCombatAttack playerCombatAttack = container as PlayerCombatAttack;

                return playerCombatAttack == PlayerController.Instance.Combat.StunAttack;
            }
        }
        else if (m_equipment is Artifact)
        {
            if (container != null && container.Category == CombatCategory.Artifact)
            {
                return true;
            }
        }

        // Equipment of any other kind, or a container that matches none of the cases above, fails.
        return false;
    }
}
