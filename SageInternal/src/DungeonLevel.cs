/*
 * Serializable holder of the one map layout for a dungeon level, set through the constructor.
 */
using UnityEngine;

[System.Serializable]
public class DungeonLevel
{
    [SerializeField]
    private MapLayout m_mapLayout;

    public DungeonLevel(MapLayout a_mapLayout)
    {
        m_mapLayout = a_mapLayout;
    }

    public MapLayout MapLayout
    {
        get
        {
            return m_mapLayout;
        }
    }
}
