/*
 * Compares a player or encounter quantity chosen by m_playerResource against a target built from
 * two Player.Variable values. Player.GetVariableValue resolves each variable, DoOperation combines
 * them, and DoComparison tests the quantity against the result. For example, Gold with
 * GreaterThan, Variable1 resolving to 10, Variable2 to 2 and Multiply gives a target of 20, so 25
 * gold passes and 20 does not. The editor check always passes.
 */
using System;
using System.Linq;
using Domain.Model.Data;
using UnityEngine;

/// <summary>
/// Returns true if a player resource is fulfilling the condition.
/// </summary>
public class StatChoiceCondition : ChoiceCondition
{
    /// <summary>
    /// Names the quantity read at runtime. Blessing and curse counts come from the modifier hand,
    /// and Damage is the equipped weapon's prefab stat.
    /// </summary>
    public enum PlayerResourceEnum
    {
        Health,
        Gold,
        Food,
        MaxHealth,
        EncounterHistory,
        d100,
        BlessingCount,
        CurseCount,
        Damage
    }

    public enum ComparisonEnum
    {
        Equals,
        GreaterThan,
        LessThan
    }

    public enum OperatorEnum
    {
        Add,
        Subtract,
        Divide,
        Multiply
    }

    [SerializeField] PlayerResourceEnum m_playerResource;
    [SerializeField] ComparisonEnum m_comparison;
    [SerializeField] OperatorEnum m_operator;
    [SerializeField] Player.Variable m_variable1 = new Player.Variable();
    [SerializeField] Player.Variable m_variable2 = new Player.Variable();

    public PlayerResourceEnum PlayerResource
    {
        get { return m_playerResource; }
        set { m_playerResource = value; }
    }

    public Player.Variable Variable1
    {
        get { return m_variable1; }
        set { m_variable1 = value; }
    }

    public OperatorEnum Operator
    {
        get { return m_operator; }
        set { m_operator = value; }
    }

    public Player.Variable Variable2
    {
        get { return m_variable2; }
        set { m_variable2 = value; }
    }

    /// <summary>
    /// Uses float arithmetic, so Divide with Variable2 at 0 gives infinity or NaN rather than
    /// throwing, and a NaN target fails every comparison.
    /// </summary>
    private float DoOperation(OperatorEnum a_operator, float a_var1, float a_var2)
    {
        switch (a_operator)
        {
            case OperatorEnum.Add:
                return a_var1 + a_var2;
            case OperatorEnum.Subtract:
                return a_var1 - a_var2;
            case OperatorEnum.Divide:
                return a_var1 / a_var2;
            case OperatorEnum.Multiply:
                return a_var1 * a_var2;
            default:
                return 0f;
        }
    }

    private bool DoComparison(ComparisonEnum a_comparison, float a_var1, float a_var2)
    {
        switch (a_comparison)
        {
            case ComparisonEnum.Equals:
                // Exact float equality, so Equals passes only when the target comes out to the
                // very same value; for example, a Divide target of 3.5 matches neither 3 nor 4.
                return a_var1 == a_var2;
            case ComparisonEnum.GreaterThan:
                return a_var1 > a_var2;
            case ComparisonEnum.LessThan:
                return a_var1 < a_var2;
            default:
                return false;
        }
    }

    protected override bool ProcessCondition()
    {
        var player = Player.Instance;
        var var1 = player.GetVariableValue(m_variable1);
        var var2 = player.GetVariableValue(m_variable2);
        // The operator is applied as Variable1 then Variable2, which matters for Subtract and
        // Divide: 10 and 2 give 8 or 5.
        var result = DoOperation(m_operator, var1, var2);

        switch (m_playerResource)
        {
            case PlayerResourceEnum.Food:
                return DoComparison(m_comparison, Player.Instance.Food, result);
            case PlayerResourceEnum.Gold:
                return DoComparison(m_comparison, Player.Instance.Gold, result);
            case PlayerResourceEnum.Health:
                return DoComparison(m_comparison, Player.Instance.Health, result);
            case PlayerResourceEnum.MaxHealth:
                return DoComparison(m_comparison, Player.Instance.MaxHealth, result);
            case PlayerResourceEnum.EncounterHistory:
                return DoComparison(m_comparison, Encounter.Instance.HistoryCount, result);
            case PlayerResourceEnum.d100:
                return DoComparison(m_comparison, Encounter.Instance.D100, result);
            case PlayerResourceEnum.BlessingCount:
                // Only ModifierCard entries of the matching type in the player's modifier hand are
                // counted; other cards in the hand are ignored.
                return DoComparison(m_comparison, DeckManager.Instance.PlayerModifierHand.Cards.Count(c => c is ModifierCard && (c as ModifierCard).Type == ModifierCard.ModifierType.Blessing), result);
            case PlayerResourceEnum.CurseCount:
                return DoComparison(m_comparison, DeckManager.Instance.PlayerModifierHand.Cards.Count(c => c is ModifierCard && (c as ModifierCard).Type == ModifierCard.ModifierType.Curse), result);
            case PlayerResourceEnum.Damage:
                return DoComparison(m_comparison, Player.Instance.InventoryData.Weapon.Prefab.m_equipmentStat, result);
        }

        // Reached only for a resource value with no case above.
        return false;
    }

    protected override bool EditorProcessCondition(ProfileData a_profile, CardManager a_cardManager)
    {
        return true;
    }
}
