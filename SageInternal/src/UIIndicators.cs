using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Visualizes the state of Indicators and their Properties
/// </summary>
public class UIIndicators : MonoBehaviour
{
    [SerializeField]
    private UIIndicator m_indicatorPrefab = null;

    private List<Indicator> m_indicators = new List<Indicator>();

    /// <summary>
    /// Adds an indicator
    /// </summary>
    /// <param name="a_indicator">The indicator</param>
    public void Add(Indicator a_indicator)
    {
        // Each indicator owns its spawned element; Remove destroys it and clears the reference.
        a_indicator.UIElement = ObjectUtils.Instantiate(m_indicatorPrefab, transform);
        m_indicators.Add(a_indicator);
    }

    /// <summary>
    /// Removes an indicator
    /// </summary>
    /// <param name="a_indicator">The indicator to remove</param>
    public void Remove(Indicator a_indicator)
    {
        // Destroy runs even if the indicator was never added, so UIElement must not be null.
        m_indicators.Remove(a_indicator);
        Destroy(a_indicator.UIElement.gameObject);
        a_indicator.UIElement = null;
    }
}
