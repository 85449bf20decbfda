/*
 * Holds an ordered list of dungeon levels with a cursor into it, plus shop card prefabs handed out
 * in rotation. Init must run after levels are added because it indexes the list directly.
 * NextLevel then advances the cursor, raising the new-level callback while levels remain and the
 * completion callback once the last level is passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dungeon : MonoBehaviour
{
    public delegate void OnDungeonCompleteHandler(Dungeon a_dungeon);
    public delegate void OnNewLevelHandler();

    private int m_levelIndex = 0;
    private DungeonLevel m_currentLevel;

    private Dungeon.OnDungeonCompleteHandler m_onDungeonComplete;
    private Dungeon.OnNewLevelHandler m_onNewLevel;

    private List<DungeonLevel> m_dungeonLevels = new List<DungeonLevel>();
    private List<EncounterCard> m_shopCardPrefabs = new List<EncounterCard>();
    private int m_shopPrefabIndex = 0;

    public List<DungeonLevel> DungeonLevels
    {
        get
        {
            return m_dungeonLevels;
        }
    }

    public int LevelIndex
    {
        get
        {
            return m_levelIndex;
        }
    }

    public Dungeon.OnDungeonCompleteHandler OnDungeonComplete
    {
        get
        {
            return m_onDungeonComplete;
        }
        set
        {
            m_onDungeonComplete = value;
        }
    }

    public Dungeon.OnNewLevelHandler OnNewLevel
    {
        get
        {
            return m_onNewLevel;
        }
        set
        {
            m_onNewLevel = value;
        }
    }

    public List<EncounterCard> ShopCardPrefabs
    {
        get
        {
            return m_shopCardPrefabs;
        }
    }

    public int ShopPrefabIndex
    {
        get
        {
            return m_shopPrefabIndex;
        }
        set
        {
            m_shopPrefabIndex = value;
        }
    }

    public EncounterCard NextShopCardPrefab
    {
        get
        {
            // Returns the prefab at the index and advances it, wrapping to zero past the end: with
            // three prefabs the order is 0, 1, 2, 0.
            EncounterCard card = m_shopCardPrefabs[m_shopPrefabIndex];
            m_shopPrefabIndex++;
            if (m_shopPrefabIndex > m_shopCardPrefabs.Count-1)
                m_shopPrefabIndex = 0;
            return card;
        }
    }

    public DungeonLevel CurrentLevel
    {
        get
        {
            return m_currentLevel;
        }
        private set
        {
            m_currentLevel = value;
        }
    }

    public void Init(int a_levelIndex)
    {
        m_levelIndex = a_levelIndex;
        CurrentLevel = m_dungeonLevels[m_levelIndex];
    }

    public void AddNewLevel(MapLayout a_mapLayout)
    {
        DungeonLevel level = new DungeonLevel(a_mapLayout);
        m_dungeonLevels.Add(level);
    }

    public void NextLevel()
    {
        // Incrementing first means calling this on the last level moves the index past the end and
        // completes the dungeon; LevelIndex then equals the level count.
        m_levelIndex++;
        if (m_levelIndex
             < m_dungeonLevels.Count)
        {
            CurrentLevel = m_dungeonLevels[m_levelIndex];
            if (m_onNewLevel != null)
                m_onNewLevel();
        }
        else
        {
            CompleteDungeon(this);
        }
    }

    private void CompleteDungeon(Dungeon a_dungeon)
    {
        // Both callbacks are optional; with none assigned, completion does nothing.
        if (m_onDungeonComplete != null)
            m_onDungeonComplete(a_dungeon);
    }
}
