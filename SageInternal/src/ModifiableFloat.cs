/*
 * Float made of a serialized base value plus a runtime offset and multiplier, read as (base +
 * offset) × multiplier. The add and remove methods change the offset and multiplier additively.
 * Implicit conversions let it stand in for a plain float.
 */
using System;
using UnityEngine;

[Serializable]
public class ModifiableFloat
{
    [SerializeField]
    private float m_value;

    private float m_offset;
    private float m_multiplier = 1.0f;

    public ModifiableFloat( float value )
    {
        m_offset = 0.0f;
        m_multiplier = 1.0f;
        m_value = value;
    }

    public float BaseValue
    {
        get { return m_value; }
        set { m_value = value; }
    }

    public float Offset
    {
        get { return m_offset; }
        set { m_offset = value; }
    }

    public float Multiplier
    {
        get { return m_multiplier; }
        set { m_multiplier = value; }
    }

    public float Value
    {
        // Example: base 10, offset 2 and multiplier 1.5 give (10 + 2) × 1.5 = 18.
        get { return ( BaseValue + m_offset ) * m_multiplier; }
    }

    public void AddOffset( float amount )
    {
        m_offset += amount;
    }

    public void RemoveOffset( float amount )
    {
        m_offset -= amount;
    }

    /// <summary>
    /// Multipliers add rather than compound: starting from 1, AddMultiplier(0.5) twice gives 2, not
    /// 2.25.
    /// </summary>
    public void AddMultiplier( float amount )
    {
        m_multiplier += amount;
    }

    public void RemoveMultiplier( float amount )
    {
        m_multiplier -= amount;
    }

    public static implicit operator ModifiableFloat( float value )
    {
        return new ModifiableFloat( value );
    }

    /// <summary>
    /// Converting a null reference throws, since Value is read on it.
    /// </summary>
    public static implicit operator float( ModifiableFloat m )
    {
        return m.Value;
    }
}
