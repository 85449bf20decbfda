/*
 * Turns the destruction of a sibling Destroyable into a noise callback. While enabled, it listens
 * to Destroyable.OnDestroyed and raises OnNoise with itself.
 */
using UnityEngine;

public class HermitNoiseBreakable : MonoBehaviour
{
    public delegate void NoiseDelegate(HermitNoiseBreakable a_breakable);

    private HermitNoiseBreakable.NoiseDelegate m_onNoise;

    /// <summary>
    /// This is a single settable delegate: assigning replaces any earlier listener, so use += to
    /// add one.
    /// </summary>
    public HermitNoiseBreakable.NoiseDelegate OnNoise
    {
        get
        {
            return m_onNoise;
        }
        set
        {
            m_onNoise = value;
        }
    }

    private void OnEnable()
    {
        Destroyable component = base.GetComponent<Destroyable>();
        if (component != null)
        {
            component.OnDestroyed += OnDestroyed;
        }
    }

    /// <summary>
    /// Unsubscribing here keeps a disabled breakable from making noise.
    /// </summary>
    private void OnDisable()
    {
        Destroyable component = base.GetComponent<Destroyable>();
        if (component != null)
        {
            component.OnDestroyed -= OnDestroyed;
        }
    }

    private void OnDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
    {
        if (m_onNoise != null)
        {
            m_onNoise(this);
        }
    }
}
