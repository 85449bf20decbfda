/*
 * Scales increases to one player stat (health, gold or food) by m_multiplier through that stat's
 * adjustment hook; decreases and zero pass through unchanged.
 */
using UnityEngine;

public class StatMultiplierMetaModifier : MetaModifier
{
    enum StatType
    {
        Health,
        Gold,
        Food
    }

    [SerializeField]
    private float m_multiplier;

    [SerializeField]
    private StatType m_stat;

    /// <summary>
    /// Apply and Revert must see the same m_stat, or the handler stays on the other stat's hook.
    /// </summary>
    public override void Apply()
    {
        switch (m_stat)
        {
            case StatType.Health:
                Player.Instance.OnHealthAdjusted += OnStatAdjusted;
                break;
            case StatType.Gold:
                Player.Instance.OnGoldAdjusted += OnStatAdjusted;
                break;
            case StatType.Food:
                Player.Instance.OnFoodAdjusted += OnStatAdjusted;
                break;
        }
    }

    public override void Revert()
    {
        switch (m_stat)
        {
            case StatType.Health:
                Player.Instance.OnHealthAdjusted -= OnStatAdjusted;
                break;
            case StatType.Gold:
                Player.Instance.OnGoldAdjusted -= OnStatAdjusted;
                break;
            case StatType.Food:
                Player.Instance.OnFoodAdjusted -= OnStatAdjusted;
                break;
        }
    }

    private int OnStatAdjusted(int a_diff)
    {
        if (a_diff > 0)
        {
            OnTrigger();
            // Rounded to the nearest int, so a gain of 3 at multiplier 2 becomes 6 and a gain of 5
            // at 1.5 becomes 8.
            return Mathf.RoundToInt(a_diff * m_multiplier);
        }
        else
        {
            return a_diff;
        }
    }
}
