/*
 * Passes when the context player's ability exists, is not disabled, can be used and is of the kind
 * set by m_category. m_source decides whether the ability comes from the weapon or the artifact. A
 * missing context, player controller, item or ability returns false.
 */
using System;
using UnityEngine;

public class ConditionAbility : Condition
{
    [SerializeField]
    private BehaviourUtils.Context m_context;
    [SerializeField]
    private Source m_source;
    [SerializeField]
    private Category m_category;

    public enum Category
    {
        Self,
        Melee,
        Ranged
    }

    public enum Source
    {
        Weapon,
        Artifact
    }

    protected override bool Check()
    {
        GameObject obj = BehaviourUtils.GetContext(this, m_context);
        if (obj == null)
        {
            return false;
        }

        PlayerController controller = obj.GetComponent<PlayerController>();
        if (controller == null)
        {
            return false;
        }

        Ability ability = null;
        switch (m_source)
        {
        case Source.Weapon:
            Weapon weapon = controller.Inventory.Weapon;
            // Any non-zero DisableWeaponAbility leaves ability null, so the check fails even
            // though a weapon is equipped.
            if ((weapon != null) && controller.DisableWeaponAbility == 0)
            {
                ability = weapon.GetComponent<Ability>();
            }
            break;
        case Source.Artifact:
            // The artifact path follows the same rules as the weapon path, gated by
            // DisableArtifactAbility instead.
            Artifact artifact = controller.Inventory.Artifact;
            if ((artifact != null) && controller.DisableArtifactAbility == 0)
            {
                ability = artifact.GetComponent<Ability>();
            }
            break;
        default:
            throw new NotSupportedException();
        }

        if (ability == null)
        {
            return false;
        }

        if (!ability.CanUse)
        {
            return false;
        }

        // The category is a type test on the ability component, so a subclass of AbilityMelee also
        // counts as Melee. A category value outside the three defined throws
        // NotSupportedException.
        switch (m_category)
        {
        case Category.Self:
            return (ability is AbilitySelf);
        case Category.Melee:
            return (ability is AbilityMelee);
        case Category.Ranged:
            return (ability is AbilityRanged);
        default:
            throw new NotSupportedException();
        }
    }
}
