/*
 * Each time the shop asks, adds m_multiplier to either its buy or its sell value multiplier, as
 * chosen by m_type.
 */
using System;
using UnityEngine;

public class ShopValueMetaModifier : MetaModifier
{
    enum ValueType
    {
        Buy,
        Sell
    }

    [SerializeField]
    private float m_multiplier;

    [SerializeField]
    private ValueType m_type;

    public override void Apply()
    {
        switch (m_type)
        {
            case ValueType.Buy:
                Shop.ModifyBuyValue += ModifyValue;
                break;
            case ValueType.Sell:
                Shop.ModifySellValue += ModifyValue;
                break;
            default:
                // Reached only for a serialized value outside the enum.
                throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Must see the same m_type as Apply, or the handler stays on the other event.
    /// </summary>
    public override void Revert()
    {
        switch (m_type)
        {
            case ValueType.Buy:
                Shop.ModifyBuyValue -= ModifyValue;
                break;
            case ValueType.Sell:
                Shop.ModifySellValue -= ModifyValue;
                break;
            default:
                throw new NotSupportedException();
        }
    }

    private void ModifyValue(ref float a_multiplier)
    {
        OnTrigger();
        // Additive: starting from 1, two copies at 0.25 give 1.5.
        a_multiplier += m_multiplier;
    }
}
