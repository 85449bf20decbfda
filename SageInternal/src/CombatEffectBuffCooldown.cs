/*
 * Configures a cooldown buff that pairs an ability choice with a condition, and creates a
 * CombatBuffCooldown for the target controller.
 */
using Domain.Model;
using Domain.Model.Data;
using UnityEngine;

public class CombatEffectBuffCooldown : CombatEffectBuff
{
    /// <summary>
    /// Hidden from the inspector but still serialized. The public setter is how code assigns it.
    /// </summary>
    [SerializeField, HideInInspector]
    private Ability m_ability;
    [SerializeField]
    private Condition m_condition;

    public Ability CooldownAbility
    {
        get
        {
            return m_ability;
        }
        set
        {
            m_ability = value;
        }
    }

    public Condition CooldownCondition
    {
        get
        {
            return m_condition;
        }
    }

    #region implemented abstract members of CombatEffectBuff
    protected override CombatBuff CreateBuff(Controller a_targetController)
    {
        return new CombatBuffCooldown(this, a_targetController);
    }
    #endregion

    public override string ToString()
    {
        return "Cooldown : " + base.ToString();
    }

    public enum Ability
    {
        /// <summary>
        /// The values start at 1, so an unassigned field, whose value defaults to zero, matches
        /// neither member.
        /// </summary>
        Weapon = 1,
        Artifact = 2
    }

    public enum Condition
    {
        Available,
        NotAvailable
    }
}
