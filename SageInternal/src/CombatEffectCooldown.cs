/*
 * Shifts the remaining cooldown of the Ability components on a player target's equipped weapon,
 * artifact or both, chosen by a flag mask. Each selected item that exists and carries an Ability
 * gets m_time added either to its percent or to its time. Revert is not overridden.
 */
using UnityEngine;

public class CombatEffectCooldown : CombatEffect
{
    #region Member types

    /// <summary>
    /// Bit flags, so a mask of 3 selects both the weapon and the artifact and 0 selects nothing.
    /// </summary>
    public enum Category
    {
        Weapon = 1 << 0,
        Artifact = 1 << 1
    }

    #endregion

    #region Properties

    public Category Categories
    {
        set
        {
            m_categories = value;
        }

        get
        {
            return m_categories;
        }
    }

    #endregion

    #region Protected methods

    protected override void Apply(ApplyContext a_context)
    {
        if (a_context.Target.Targetable != null)
        {
            PlayerController playerController = a_context.Target.Targetable.GetComponent<PlayerController>();

            if (playerController != null)
            {
                if ((m_categories & Category.Weapon) != 0)
                {
                    Weapon weapon = playerController.Inventory.Weapon;

                    if (weapon != null)
                    {
                        Ability ability = weapon.GetComponent<Ability>();

                        if (ability != null)
                        {
                            UpdateCooldown(ability);
                        }
                    }
                }

                if ((m_categories & Category.Artifact) != 0)
                {
                    Artifact artifact = playerController.Inventory.Artifact;

                    if (artifact != null)
                    {
                        Ability ability = artifact.GetComponent<Ability>();

                        if (ability != null)
                        {
                            UpdateCooldown(ability);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// m_time is added as is, so a negative value shortens the cooldown. For example, -2 with
    /// m_isRatio false lowers CooldownTime by 2.
    /// </summary>
    private void UpdateCooldown(Ability a_ability)
    {
        if (m_isRatio)
        {
            a_ability.CooldownPercent += m_time;
        }
        else
        {
            a_ability.CooldownTime += m_time;
        }
    }

    #endregion

    #region Combat effect interface

    public override string ToString()
    {
        return "Adjusts the remaining cooldown time of the target's abilities";
    }

    #endregion

    #region Member variables

    /// <summary>
    /// Serialized but hidden from the default inspector. The default of no category makes Apply do
    /// nothing.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private Category m_categories = 0;

    [SerializeField]
    private float m_time = 0.0f;

    [SerializeField]
    private bool m_isRatio = false;

    #endregion
}
