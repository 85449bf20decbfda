/*
 * Exposes a read-only array of icon textures assigned in the inspector.
 */
using UnityEngine;

public class CardIconLayout : MonoBehaviour
{
    [SerializeField]
    private UITexture[] m_icons;

    public UITexture[] Icons
    {
        get { return m_icons; }
    }
}
