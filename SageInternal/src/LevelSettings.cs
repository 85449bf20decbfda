using UnityEngine;

public class LevelSettings : MonoBehaviour {
	/// <summary>
	/// An array of level names to load additively.
	/// </summary>
	[SerializeField]
	private string[] m_additiveLevels;

	/// <summary>
	/// An array of singletons to instantiate.
	/// </summary>
	[SerializeField]
	private GameObject[] m_singletonPrefabs;

	/// <summary>
	/// An array of global singletons to instantiate.
	/// </summary>
	[SerializeField]
	private GameObject[] m_globalSingletonPrefabs;

	/// <summary>
	/// Loads all additively levels.
	/// </summary>
	public void LoadAdditiveLevels () {
		foreach (string level in m_additiveLevels) {
			// Loaded in array order. Each adds to the current scene instead of replacing it.
			Application.LoadLevelAdditive(level);
		}
	}

	/// <summary>
	/// Instantiates all singletons.
	/// </summary>
	public void InstantiateSingletons () {
		foreach (GameObject prefab in m_singletonPrefabs) {
			// No existence check, so every call creates a fresh copy of each prefab.
			Object.Instantiate(prefab);
		}
	}

	/// <summary>
	/// Instantiates all global singletons if they do not already exist.
	/// </summary>
	public void InstantiateGlobalSingletons () {
		foreach (GameObject prefab in m_globalSingletonPrefabs) {
			if (prefab) {
				// The prefab must carry an IGlobalSingleton component. HasInstance reads a static
				// field, so asking the prefab's component still reports the live instance.
				IGlobalSingleton cs = prefab.GetComponent(typeof(IGlobalSingleton)) as IGlobalSingleton;

				if (!cs.HasInstance) {
					GameObject go = Object.Instantiate(prefab) as GameObject;
					// Kept across level loads. Without the HasInstance check above, each level
					// would add another copy.
					DontDestroyOnLoad(go);
				}
			}
		}
	}
}
