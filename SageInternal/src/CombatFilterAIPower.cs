/*
 * Passes when the chosen entity has an AIController whose Power meets the configured threshold,
 * inclusive in either direction. A null entity, or one with no AIController, fails.
 */
using UnityEngine;

public class CombatFilterAIPower : CombatFilter
{
    public enum AIPowerCheckType
    {
        LessThanEqual,
        GreaterThanEqual
    }

    [SerializeField] private AIPowerCheckType m_aiPowerCheckType;
    [SerializeField] private int m_power;

    protected override bool Check(ICombatEffectContainer a_container, Targetable a_targetable)
    {
        if (a_targetable == null)
        {
            return false;
        }

        AIController aiplayer = a_targetable.GetComponent<AIController>();
        if (aiplayer == null)
        {
            return false;
        }

        // Power is compared as a float against the integer m_power. For example, power 5 with
        // threshold 5 passes both LessThanEqual and GreaterThanEqual.
        float power = aiplayer.Power;
        switch (m_aiPowerCheckType)
        {
            case AIPowerCheckType.GreaterThanEqual:
                return power >= m_power;

            case AIPowerCheckType.LessThanEqual:
                return power <= m_power;
        }

        throw new System.NotImplementedException();
    }
}
