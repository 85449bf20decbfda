/* Background MonoBehaviour for Card. Handles method calls for card related changes. */
using UnityEngine;

/// <summary>
/// Card whose art shader takes a _Fill value.
/// </summary>
public class FillCardTemplate : CardTemplate
{
    public float Fill
    {
        set
        {
            // The value is written only once NGUI has made a draw call with a dynamic material;
            // earlier values are dropped.
            if (m_art != null && m_art.drawCall != null && m_art.drawCall.dynamicMaterial != null)
            {
                m_art.drawCall.dynamicMaterial.SetFloat("_Fill", value);
            }
        }
    }
}
