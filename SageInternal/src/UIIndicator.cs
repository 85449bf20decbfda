using UnityEngine;

/// <summary>
/// Visualizes an Indicator
/// </summary>
public class UIIndicator : MonoBehaviour
{
    /// <summary>
    /// Texture shown for the indicator, assigned in the inspector.
    /// </summary>
    [SerializeField]
    private UITexture m_texture = null;

    /// <summary>
    /// Gets the indicator's texture
    /// </summary>
    public UITexture Texture { get { return m_texture; } }
}
