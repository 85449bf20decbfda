/*
 * Chooses a Scene for the player's current level from the serialized list. If no scene allows that
 * level, all scenes are used instead. Among those, the choice prefers unused scenes, then scenes
 * last used more than two loads ago, then the scene with the lowest Used value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SceneSet : MonoBehaviour
{
    [SerializeField]
    private Scene[] m_scenes;

    public Scene[] Scenes
    {
        get { return m_scenes; }
    }

    public Scene RandomScene
    {
        get
        {
            var validScenes = GetValidScenes(Player.Instance.Level);
            if (validScenes.Count() == 0)
            {
                validScenes = m_scenes;
            }
            var notUsed = validScenes.Where(s => s.Used == -1);
            var notUsedCount = notUsed.Count();
            if (notUsedCount > 0)
            {
                int index = Random.Range(0, notUsedCount);
                return notUsed.ElementAt(index);
            }
            var loadCounter = LevelManager.Instance.LoadCounter;
            // For example, at load counter 7, a scene used at load 4 qualifies and one used at
            // load 5 does not.
            var oldScenes = validScenes.Where(s => loadCounter - s.Used > 2);
            var oldScenesCount = oldScenes.Count();
            if (oldScenesCount > 0)
            {
                int index = Random.Range(0, oldScenesCount);
                return oldScenes.ElementAt(index);
            }
            // else take the oldest
            var oldest = validScenes.OrderBy(s => s.Used);
            // Returns null only when the scene list is empty.
            return oldest.FirstOrDefault();
        }
    }

    public IEnumerable<Scene> GetValidScenes(int a_level)
    {
        return m_scenes.Where(s => s.CheckLevel(a_level));
    }
}
