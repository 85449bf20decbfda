using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Manages loading and unloading of levels.
/// </summary>
public class LevelManager : MonoBehaviour, IGlobalSingleton {
	/// <summary>
	/// The encounter card light prefab.
	/// </summary>
	[SerializeField]
	private Light m_encounterCardLightPrefab;

	/// <summary>
	/// The monster card light prefab.
	/// </summary>
	[SerializeField]
	private Light m_monsterCardLightPrefab;

	/// <summary>
	/// The special encounter card title prefab.
	/// </summary>
	[SerializeField]
	private Transform m_specialEncounterCardTitlePrefab;

	/// <summary>
	/// The encounter card effects prefab.
	/// </summary>
	[SerializeField]
	private Transform m_encounterCardEffectsPrefab;

	/// <summary>
	/// The monster card effects prefab.
	/// </summary>
	[SerializeField]
	private Transform m_monsterCardEffectsPrefab;

	/// <summary>
	/// The equipment card effects prefab.
	/// </summary>
	[SerializeField]
	private Transform m_equipmentCardEffectsPrefab;

	/// <summary>
	/// Path to use when putting an encounter card into the 'world'.
	/// </summary>
	[SerializeField]
	private string m_encounterCardFlightPath = "world_encounter";

	/// <summary>
	/// Path to use when putting a monster card into the 'world'.
	/// </summary>
	[SerializeField]
	private string m_monsterCardFlightPath = "world_monster";

	/// <summary>
	/// Path to use when taking a player card from the 'world'.
	/// </summary>
	[SerializeField]
	private string m_playerCardFlightPath = "world_player";

	/// <summary>
	/// The scale to use when loading player cards from the 'world'.
	/// </summary>
	[SerializeField]
	private Vector3 m_playerCardScale = Vector3.one;

	/// <summary>
	/// Layout to use when putting an encounter card into the container.
	/// </summary>
	[SerializeField]
	private CardContainerLayout m_encounterCardContainerLayout;

	/// <summary>
	/// Layout to use when putting a monster card into the container.
	/// </summary>
	[SerializeField]
	private CardContainerLayout m_monsterCardContainerLayout;

	/// <summary>
	/// The time for the encounter card deal animation.
	/// </summary>
	[SerializeField]
	private float m_encounterCardDealTime = 2.0f;

	/// <summary>
	/// The time for the monster card deal animation.
	/// </summary>
	[SerializeField]
	private float m_monsterCardDealTime = 2.0f;

	/// <summary>
	/// The scale curve for the encounter card deal light.
	/// </summary>
	[SerializeField]
	private AnimationCurve m_encounterCardDealLightScale = AnimationCurve.EaseInOut( 0.0f, 0.0f, 1.0f, 1.0f );

	/// <summary>
	/// The scale curve for the monster card deal light.
	/// </summary>
	[SerializeField]
	private AnimationCurve m_monsterCardDealLightScale = AnimationCurve.EaseInOut( 0.0f, 0.0f, 1.0f, 1.0f );

	/// <summary>
	/// The time for the encounter card post deal animation.
	/// </summary>
	[SerializeField]
	private float m_encounterCardPostDealTime = 2.0f;

	/// <summary>
	/// The scale curve for the encounter card post deal light.
	/// </summary>
	[SerializeField]
	private AnimationCurve m_encounterCardPostDealLightScale = AnimationCurve.EaseInOut( 0.0f, 1.0f, 1.0f, 0.3f );

	/// <summary>
	/// The scale curve for the level's spot light during the encounter card post deal animation.
	/// </summary>
	[SerializeField]
	private AnimationCurve m_encounterCardPostDealSceneLightScale = AnimationCurve.EaseInOut( 0.0f, 0.0f, 1.0f, 0.05f );
	
	/// <summary>
	/// The time for the encounter card hide animation.
	/// </summary>
	[SerializeField]
	private float m_encounterCardHideTime = 1.0f;

	/// <summary>
	/// The scale curve for the encounter card hide light.
	/// </summary>
	[SerializeField]
	private AnimationCurve m_encounterCardHideLightScale = AnimationCurve.EaseInOut( 0.0f, 0.3f, 1.0f, 0.0f );

	/// <summary>
	/// The scale curve for the level's spot light during the encounter card hide animation.
	/// </summary>
	[SerializeField]
	private AnimationCurve m_encounterCardHideSceneLightScale = AnimationCurve.EaseInOut( 0.0f, 0.05f, 1.0f, 1.0f );

	/// <summary>
	/// The scale curve for the monster card light during the encounter card hide animation.
	/// </summary>
	[SerializeField]
	private AnimationCurve m_encounterCardHideMonsterLightScale = AnimationCurve.EaseInOut( 0.0f, 1.0f, 1.0f, 0.0f );

	/// <summary>
	/// The threshold used for detecting whether an object is in shadow.
	/// </summary>
	[SerializeField]
	private float m_encounterCardHideShadowThreshold = 0.3f;
	
	/// <summary>
	/// Intensity to use for the card lights when an object is in shadow.
	/// </summary>
	[SerializeField]
	private float m_cardLightShadowAdjustment = 0.7f;

	/// <summary>
	/// Intensity to use for the scene's spot light when an object is in shadow.
	/// </summary>
	[SerializeField]
	private float m_sceneLightShadowAdjustment = -0.3f;

	/// <summary>
	/// The instance.
	/// </summary>
	private static LevelManager m_instance;

	/// <summary>
	/// The current level.
	/// </summary>
	private Level m_currentLevel;

	/// <summary>
	/// The scene that will be loaded.
	/// </summary>
	private Scene m_scene;

	/// <summary>
	/// The load operation.
	/// </summary>
	private AsyncOperation m_load;
	
	/// <summary>
	/// A counter indicating with how many levels this LevelManager has been loaded.
	/// </summary>
	private int m_loadCounter;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static LevelManager Instance {
		// Null until a LevelManager has run Awake.
		get { return m_instance; }
	}

	/// <summary>
	/// Gets the encounter card light prefab.
	/// </summary>
	/// <value>The encounter card light prefab.</value>
	public Light EncounterCardLightPrefab {
		get { return m_encounterCardLightPrefab; }
	}

	/// <summary>
	/// Gets the monster card light prefab.
	/// </summary>
	/// <value>The monster card light prefab.</value>
	public Light MonsterCardLightPrefab {
		get { return m_monsterCardLightPrefab; }
	}

	/// <summary>
	/// Gets the special encounter card title prefab.
	/// </summary>
	/// <value>The special encounter card title prefab.</value>
	public Transform SpecialEncounterCardTitlePrefab {
		get { return m_specialEncounterCardTitlePrefab; }
	}

	/// <summary>
	/// Gets the encounter card effects prefab.
	/// </summary>
	/// <value>The encounter card effects prefab.</value>
	public Transform EncounterCardEffectsPrefab {
		get { return m_encounterCardEffectsPrefab; }
	}

	/// <summary>
	/// Gets the monster card effects prefab.
	/// </summary>
	/// <value>The monster card effects prefab.</value>
	public Transform MonsterCardEffectsPrefab {
		get { return m_monsterCardEffectsPrefab; }
	}

	/// <summary>
	/// Gets the equipment card effects prefab.
	/// </summary>
	/// <value>The equipment card effects prefab.</value>
	public Transform EquipmentCardEffectsPrefab {
		get { return m_equipmentCardEffectsPrefab; }
	}

	/// <summary>
	/// Gets the encounter card flight path.
	/// </summary>
	/// <value>The encounter card flight path.</value>
	public string EncounterCardFlightPath {
		get { return m_encounterCardFlightPath; }
	}

	/// <summary>
	/// Gets the monster card flight path.
	/// </summary>
	/// <value>The monster card flight path.</value>
	public string MonsterCardFlightPath {
		get { return m_monsterCardFlightPath; }
	}

	/// <summary>
	/// Gets the player card flight path.
	/// </summary>
	/// <value>The player card flight path.</value>
	public string PlayerCardFlightPath {
		get { return m_playerCardFlightPath; }
	}

	/// <summary>
	/// Gets the scale to use when loading player cards from the 'world'.
	/// </summary>
	/// <value>The scale to use when loading player cards from the 'world'.</value>
	public Vector3 PlayerCardScale {
		get { return m_playerCardScale; }
	}

	/// <summary>
	/// Gets the encounter card container layout.
	/// </summary>
	/// <value>The encounter card container layout.</value>
	public CardContainerLayout EncounterCardContainerLayout {
		get { return m_encounterCardContainerLayout; }
	}
	
	/// <summary>
	/// Gets the monster card container layout.
	/// </summary>
	/// <value>The monster card container layout.</value>
	public CardContainerLayout MonsterCardContainerLayout {
		get { return m_monsterCardContainerLayout; }
	}

	/// <summary>
	/// Gets the time for the encounter card deal animation.
	/// </summary>
	/// <value>The time for the encounter card deal animation.</value>
	public float EncounterCardDealTime {
		get { return m_encounterCardDealTime; }
	}

	/// <summary>
	/// Gets the time for the monster card deal animation.
	/// </summary>
	/// <value>The time for the monster card deal animation.</value>
	public float MonsterCardDealTime {
		get { return m_monsterCardDealTime; }
	}

	/// <summary>
	/// Gets the scale curve for the encounter card deal light.
	/// </summary>
	/// <value>The scale curve for the encounter card deal light.</value>
	public AnimationCurve EncounterCardDealLightScale {
		get { return m_encounterCardDealLightScale; }
	}

	/// <summary>
	/// Gets the scale curve for the monster card deal light.
	/// </summary>
	/// <value>The scale curve for the monster card deal light.</value>
	public AnimationCurve MonsterCardDealLightScale {
		get { return m_monsterCardDealLightScale; }
	}

	/// <summary>
	/// Gets the time for the encounter card post deal animation.
	/// </summary>
	/// <value>The time for the encounter card post deal animation.</value>
	public float EncounterCardPostDealTime {
		get { return m_encounterCardPostDealTime; }
	}

	/// <summary>
	/// Gets the scale curve for the encounter card post deal light.
	/// </summary>
	/// <value>The scale curve for the encounter card post deal light.</value>
	public AnimationCurve EncounterCardPostDealLightScale {
		get { return m_encounterCardPostDealLightScale; }
	}
	
	/// <summary>
	/// Gets the scale curve for the level's spot light during the encounter card post deal animation.
	/// </summary>
	/// <value>The scale curve for the level's spot light during the encounter card post deal animation.</value>
	public AnimationCurve EncounterCardPostDealSceneLightScale {
		get { return m_encounterCardPostDealSceneLightScale; }
	}

	/// <summary>
	/// Gets the time for the encounter card hide animation.
	/// </summary>
	/// <value>The time for the encounter card hide animation.</value>
	public float EncounterCardHideTime {
		get { return m_encounterCardHideTime; }
	}

	/// <summary>
	/// Gets the scale curve for the encounter card hide light.
	/// </summary>
	/// <value>The scale curve for the encounter card hide light.</value>
	public AnimationCurve EncounterCardHideLightScale {
		get { return m_encounterCardHideLightScale; }
	}

	/// <summary>
	/// Gets the scale curve for the level's spot light during the encounter card hide animation.
	/// </summary>
	/// <value>The scale curve for the level's spot light during the encounter card hide animation.</value>
	public AnimationCurve EncounterCardHideSceneLightScale {
		get { return m_encounterCardHideSceneLightScale; }
	}

	/// <summary>
	/// Gets the scale curve for the monster card light during the encounter card hide animation.
	/// </summary>
	/// <value>The scale curve for the monster card light during the encounter card hide animation.</value>
	public AnimationCurve EncounterCardHideMonsterLightScale {
		get { return m_encounterCardHideMonsterLightScale; }
	}

	/// <summary>
	/// Gets the threshold used for detecting whether an object is in shadow.
	/// </summary>
	/// <value>The threshold used for detecting whether an object is in shadow.</value>
	public float EncounterCardHideShadowThreshold {
		get { return m_encounterCardHideShadowThreshold; }
	}

	/// <summary>
	/// Gets intensity to use for the card lights when an object is in shadow.
	/// </summary>
	/// <value>Intensity to use for the card lights when an object is in shadow.</value>
	public float CardLightShadowAdjustment {
		get { return m_cardLightShadowAdjustment; }
	}
	
	/// <summary>
	/// Gets intensity to use for the scene's spot light when an object is in shadow.
	/// </summary>
	/// <value>Intensity to use for the scene's spot light when an object is in shadow.</value>
	public float SceneLightShadowAdjustment {
		get { return m_sceneLightShadowAdjustment; }
	}
	
	/// <summary>
	/// Gets the load operation.
	/// </summary>
	/// <value>The load operation.</value>
	public AsyncOperation LoadOperation {
		// Null when no preload is pending, after activation was allowed, or after
		// CancelPreLoadLevel.
		get { return m_load; }
	}
	
	/// <summary>
	/// Gets the load counter.
	/// </summary>
	/// <value>A counter indicating with how many levels this LevelManager has been loaded.</value>
	public int LoadCounter {
		// Only ever grows, by one per OnLevelLoaded call, whether or not the level came through
		// PreLoadLevelAsync.
		get { return m_loadCounter; }
	}
	
	/// <summary>
	/// Sets whether to allow scene activation.
	/// </summary>
	/// <value>Whether to allow scene activation.</value>
	public bool AllowSceneActivation {
		set {
			if (m_load != null) {
				// Does nothing when no preload is pending. Setting it true ends the second wait
				// loop in PreLoadLevelAsync, and Unity then switches to the loaded scene.
				m_load.allowSceneActivation = value;
			}
		}
	}

	/// <summary>
	/// The current level.
	/// </summary>
	public Level CurrentLevel {
		get {
			if (m_currentLevel == null) {
				// The Level is looked up once and then cached. Unity's overloaded == treats a
				// destroyed object as null, so after UnloadLevel the next read searches the scene
				// again.
				m_currentLevel = FindObjectOfType(typeof(Level)) as Level;
			}

			return m_currentLevel;
		}
	}

	/// <summary>
	/// Sets the instance.
	/// </summary>
	private void Awake () {
		// The last LevelManager to wake takes the slot. Nothing here clears it.
		m_instance = this;
	}

	/// <summary>
	/// Called when a level is done loading.
	/// </summary>
	/// <param name="a_level">The newly loaded level.</param>
	public void OnLevelLoaded (Level a_level) {
		m_currentLevel = a_level;

		// m_scene is only set by PreLoadLevelAsync, so a spawn set is picked only for preloaded
		// levels. A cancelled preload leaves it null.
		if (m_scene != null) {
			int spawnSet = m_scene.GetRandomSpawnSet(m_currentLevel.SpawnSetCount);
			// The chosen set is stored on the level before the scene is told to use it.
			m_currentLevel.SpawnSet = spawnSet;
			m_scene.Use(spawnSet);

			// Cleared so a later load that skips the preload cannot reuse this scene's spawn data.
			m_scene = null;
		}

		m_loadCounter++;
	}

	/// <summary>
	/// Starts a delayed level load operation.
	/// </summary>
	/// <returns>Load operation coroutine.</returns>
	/// <param name="a_scene">The scene of the level to load.</param>
	public System.Collections.IEnumerator PreLoadLevelAsync (Scene a_scene) {
		string sceneName = a_scene.SceneName;
		// Stored before the load starts, because OnLevelLoaded runs when the new level arrives and
		// reads it there.
		m_scene = a_scene;
		Debug.Log("Loading " + sceneName);


		// Set background loading priority to lower
		Application.backgroundLoadingPriority = ThreadPriority.Low;

		// Start a load operation that does not switch the scene immediately
		m_load = Application.LoadLevelAsync(sceneName);
		// With activation off, Unity holds progress at 0.9 until activation is allowed. That is
		// why the loop below waits for 0.9 rather than isDone.
		m_load.allowSceneActivation = false;

		// Put a safeguard, as the load operation might have been cancelled
		while (m_load != null && m_load.progress < 0.9f) {
			// CancelPreLoadLevel nulls m_load, which ends this loop on the next frame.
			yield return null;
		}

		// A null m_load here means the preload was cancelled.
		if (m_load != null) {
			Debug.Log("Level " + sceneName + " is loaded");
		}

		// The level is loaded and ready to start, so wait for authorization
		while (m_load != null && !m_load.allowSceneActivation) {
			// Waits until AllowSceneActivation, or another holder of LoadOperation, sets the flag
			// true.
			yield return null;
		}

		// AllowSceneActivation is true now
		m_load = null;
	}

	/// <summary>
	/// Cancels the LoadLevelAsync coroutine if possible.
	/// </summary>
	public void CancelPreLoadLevel () {
		// Only drops the references. The running coroutine sees null and exits, and OnLevelLoaded
		// then skips the spawn set choice.
		m_load = null;
		m_scene = null;
	}

	/// <summary>
	/// Unloads the current level.
	/// </summary>
	public void UnloadLevel () {
		// Requires m_currentLevel to be already set by OnLevelLoaded or an earlier CurrentLevel
		// read, because the lazy lookup is not done here. Unity destroys the object at the end of
		// the frame.
		Destroy(m_currentLevel.gameObject);
	}

	/// <summary>
	/// Gets a value indicating whether this object has an instance.
	/// </summary>
	/// <value>Whether this object has an instance.</value>
	public bool HasInstance {
		// Unity's overloaded != makes this false once the stored instance has been destroyed, even
		// though the static field still holds it. LevelSettings reads this on the prefab's
		// component to avoid duplicate global singletons.
		get { return m_instance != null; }
	}
}
