/*
 * Holds the materials for one card art set: icon, king, queen, jack, suit icon and special face
 * art, each set in the Inspector and exposed read-only.
 */
using UnityEngine;

public class MonsterCardArtSet : MonoBehaviour 
{
    [SerializeField] Material m_icon;
    public Material Icon { get { return m_icon; } }
    [SerializeField] Material m_king;
    public Material King { get { return m_king; } }
    [SerializeField] Material m_queen;
    public Material Queen { get { return m_queen; } }
    [SerializeField] Material m_jack;
    public Material Jack { get { return m_jack; } }
    [SerializeField] Material m_suitIcon;
    public Material SuitIcon { get { return m_suitIcon; } }
    [SerializeField] Material m_specialFaceArt;
    public Material SpecialFaceArt { get { return m_specialFaceArt; } }
}
