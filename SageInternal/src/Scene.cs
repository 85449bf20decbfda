/*
 * Tracks scene usage so that random choices avoid repeats. SceneReference.Compare treats two
 * references as equal when both are absent, or when both are present with equal EventResult; the
 * Scene field is ignored. A Scene holds a player level range and records the load counter of its
 * last use. It also picks spawn-set indices, preferring sets never used, then sets used more than
 * two uses ago, then the least recently used set.
 */
using UnityEngine;
using System.Linq;

public struct SceneReference
{
    public Scene Scene;
    public EncounterEventResult EventResult;

    public static bool Compare(SceneReference? a_lhs, SceneReference? a_rhs)
    {
        if (a_lhs.HasValue && a_rhs.HasValue)
        {
            return a_lhs.Value.EventResult == a_rhs.Value.EventResult;
        }
        return a_lhs.HasValue == a_rhs.HasValue;
    }
}

public class Scene : MonoBehaviour
{
    [SerializeField]
    private string m_sceneName;
    [SerializeField]
    private int m_minLevel;
    [SerializeField]
    private int m_maxLevel = 99;

    /// <summary>
    /// -1 means the scene has not been used since load.
    /// </summary>
    private int m_used = -1;

    [System.Serializable]
    private class SpawnSet
    {
        public int Index;
        public int Used;
    }

    private SpawnSet[] m_usedSpawnSets;
    private int m_useCounter;

    public string SceneName
    {
        get { return m_sceneName; }
    }

    public int Used
    {
        get { return m_used; }
    }

    // get the next spawn set
    public int GetRandomSpawnSet(int a_count)
    {
        // The spawn-set array is built only while it is missing or empty. Later calls reuse it
        // whatever a_count they pass.
        if (m_usedSpawnSets == null || m_usedSpawnSets.Length == 0)
        {
            m_usedSpawnSets = new SpawnSet[a_count];
            for (int i = 0; i < a_count; i++)
            {
                m_usedSpawnSets[i] = new SpawnSet() { Index = i, Used = -1 };
            }
        }
        var notUsed = m_usedSpawnSets.Where(s => s.Used == -1);
        var notUsedCount = notUsed.Count();
        if (notUsedCount > 0)
        {
            int index = Random.Range(0, notUsedCount);
            return notUsed.ElementAt(index).Index;
        }
        // For example, with m_useCounter at 5, a set used at 2 qualifies (5-2=3) and one used at 3
        // does not.
        var oldEnough = m_usedSpawnSets.Where(s => m_useCounter - s.Used > 2);
        var oldEnoughCount = oldEnough.Count();
        if (oldEnoughCount > 0)
        {
            int index = Random.Range(0, oldEnoughCount);
            return oldEnough.ElementAt(index).Index;
        }
        // else take the oldest
        var oldest = m_usedSpawnSets.OrderBy(s => s.Used);
        return oldest.First().Index;
    }

    public void Use(int a_spawnSetIndex)
    {
        m_used = LevelManager.Instance.LoadCounter;
        // GetRandomSpawnSet must have run first so that the array exists, and the index must be
        // within it.
        m_usedSpawnSets[a_spawnSetIndex].Used = m_useCounter;
        m_useCounter++;
    }

    public bool CheckLevel(int a_playerLevel)
    {
        return a_playerLevel >= m_minLevel && a_playerLevel <= m_maxLevel;
    }
}
