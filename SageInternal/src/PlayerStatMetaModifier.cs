/*
 * Abstract base whose subclasses call AdjustStat. It reads two player variables, combines them
 * with the configured operator and writes the result into one player resource, replacing its value
 * rather than adding to it.
 */
using UnityEngine;

public abstract class PlayerStatMetaModifier : MetaModifier
{
    public enum PlayerResourceEnum
    {
        Health,
        Gold,
        Food,
        MaxHealth
    }

    public enum PlayerStatEnum
    {
        UseValue,
        Food,
        Gold,
        Health,
        MaxHealth,
        AttackDamage,
        Armour
    }

    public enum OperatorEnum
    {
        Add,
        Subtract,
        Divide,
        Multiply
    }

    [System.Serializable]
    public class Variable
    {
        public float value;
        public PlayerStatEnum playerStat;
    }

    [SerializeField]
    private PlayerResourceEnum m_playerResource;

    [SerializeField]
    private OperatorEnum m_operator;

    [SerializeField]
    private Player.Variable m_variable1 = new Player.Variable();

    [SerializeField]
    private Player.Variable m_variable2 = new Player.Variable();
    
    protected void AdjustStat()
    {
        OnTrigger();
        Player player = Player.Instance;

        float variable1 = player.GetVariableValue(m_variable1);
        float variable2 = player.GetVariableValue(m_variable2);
        // For example, Add with variables 10 and 5 gives 15, which then becomes the new value of
        // the chosen resource.
        float value = DoOperation(m_operator, variable1, variable2);

        switch (m_playerResource)
        {
            case PlayerResourceEnum.Food:
                // The int cast truncates toward zero, so 7.9 becomes 7 and -2.5 becomes -2.
                player.Food = (int)value;
                break;
            case PlayerResourceEnum.Gold:
                player.Gold = (int)value;
                break;
            case PlayerResourceEnum.Health:
                player.Health = value;
                break;
            case PlayerResourceEnum.MaxHealth:
                // Max health is replaced as a whole through the explicit conversion to
                // ModifiableFloat.
                player.MaxHealth = (ModifiableFloat)value;
                break;
        }
    }

    private float DoOperation(OperatorEnum a_operator, float a_var1, float a_var2)
    {
        switch (a_operator)
        {
            case OperatorEnum.Add:
                return a_var1 + a_var2;
            case OperatorEnum.Subtract:
                return a_var1 - a_var2;
            case OperatorEnum.Divide:
                // Float division does not throw on a zero divisor.
                return a_var1 / a_var2;
            case OperatorEnum.Multiply:
                return a_var1 * a_var2;
            // An operator value outside the enum yields 0.
            default:
                return 0;
        }
    }
}
