using UnityEngine;
using System;

public class Game : MonoBehaviour
{
    public static Game Instance { get { return m_instance; } }
    private static Game m_instance = null;

    public enum Platform
    {
        None,
        Editor,
        Steam,
        iOS,
        GooglePlay,
        Amazon
    }

    [SerializeField] private Player m_playerPrefab;
    public Player PlayerPrefab { get { return m_playerPrefab; } }

    [SerializeField] private string[] m_additiveLevels;
    [SerializeField] private GameObject[] m_singletonPrefabs;
    [SerializeField] private GameObject[] m_globalSingletonPrefabs;

    [Serializable]
    public class PlatformDescriptor
    {
        public Platform platform;
        public GameObject[] singletons;
    }

    [SerializeField]
    public PlatformDescriptor[] m_globalPlatformSingletonPrefabs;
    
    public delegate void GameStateDelegate(GameState a_state);

    private GameStateDelegate m_onGameStateEntered = null;
    public GameStateDelegate OnGameStateEntered { get { return m_onGameStateEntered; } set { m_onGameStateEntered = value; } }
    private GameStateDelegate m_onGameStateExited = null;
    public GameStateDelegate OnGameStateExited { get { return m_onGameStateExited; } set { m_onGameStateExited = value; } }

    [SerializeField] private GameState[] m_gameStates;
    public GameState[] GameStates { get { return m_gameStates; } }

    [SerializeField] private GameState m_initialGameState;

    public static bool IsDevRun = false;

    private GameState m_activeGameState = null;
    public GameState ActiveGameState
    {
        get { return m_activeGameState; }
        set
        {
            if (m_activeGameState != null)
            {
                if (m_onGameStateExited != null) { m_onGameStateExited(m_activeGameState); }
                m_activeGameState.Exit();
                m_activeGameState.gameObject.SetActive(false);
            }

            m_activeGameState = value;
            
            if (m_activeGameState != null)
            {
                m_activeGameState.gameObject.SetActive(true);
                m_activeGameState.Enter();
                if (m_onGameStateEntered != null) { m_onGameStateEntered(m_activeGameState); }
            }
        }
    }

    private float m_realTime = 0.0f;
    private float m_lastRealtimeSinceStartup = 0.0f;

    private float m_timeScale = 1.0f;

    public float TimeScale
    {
        get { return m_timeScale; }
        set
        {
            m_timeScale = value;
            if (MenuManager.Instance == null || !MenuManager.Instance.Paused)
            {
                Time.timeScale = value;
            }
        }
    }

    public static float RealTime { get { return m_instance ? m_instance.m_realTime : Time.realtimeSinceStartup; } }

    private void Awake()
    {
        m_instance = this;
    }

    private void OnDestroy()
    {
        m_instance = null;
    }

    private void Start()
    {
        foreach (GameState state in m_gameStates)
        {
            state.gameObject.SetActive(false);
        }

        ActiveGameState = m_initialGameState;
    }

    private void Update()
    {
        if (MenuManager.Instance == null || !MenuManager.Instance.Paused)
        {
            float currentRealtimeSinceStartup = Time.realtimeSinceStartup;
            float step = currentRealtimeSinceStartup - m_lastRealtimeSinceStartup;
            m_lastRealtimeSinceStartup = currentRealtimeSinceStartup;
            m_realTime += step;
        }
        else
        {
            m_lastRealtimeSinceStartup = Time.realtimeSinceStartup;
        }
    }
    
    public static Platform GetPlatform()
    {
        #if UNITY_EDITOR
            return Platform.Editor;
        #elif STEAM_BUILD
            return Platform.Steam;
        #elif UNITY_IOS
            return Platform.iOS;
        #elif GOOGLEPLAY_BUILD
            return Platform.GooglePlay;
        #elif AMAZON_BUILD
            return Platform.Amazon;
        #else
            return Platform.None;
        #endif
    }

    public void SetActiveGameState<T>() where T : GameState
    {
        for (int i = 0; i < m_gameStates.Length; ++i)
        {
            if (m_gameStates[i] is T)
            {
                ActiveGameState = m_gameStates[i];
                return;
            }
        }
    }

    public void LoadAdditiveLevels()
    {
        for (int i = 0; i < m_additiveLevels.Length; ++i)
        {
            Application.LoadLevelAdditive(m_additiveLevels[i]);
        }
    }

    public void InstantiateSingletons()
    {
        for (int i = 0; i < m_singletonPrefabs.Length; ++i)
        {
            Instantiate(m_singletonPrefabs[i]);
        }
    }

    private void InstantiateSingletons(GameObject[] a_singletons)
    {
        for (var i = 0; i < a_singletons.Length; ++i)
        {
            if (a_singletons[i])
            {
                var singleton = a_singletons[i].GetComponent(typeof(IGlobalSingleton)) as IGlobalSingleton;
                if (!singleton.HasInstance)
                {
                    var go = Instantiate(a_singletons[i]) as GameObject;
                    DontDestroyOnLoad(go);
                }
            }
        }
    }

    public void InstantiateGlobalSingletons()
    {
        InstantiateSingletons(m_globalSingletonPrefabs);
    }

    public void InstatniateGlobalPlatformSingletons()
    {
        var platform = GetPlatform();
        for (var i = 0; i < m_globalPlatformSingletonPrefabs.Length; ++i)
        {
            if (m_globalPlatformSingletonPrefabs[i].platform == platform)
            {
                InstantiateSingletons(m_globalPlatformSingletonPrefabs[i].singletons);
            }
        }
    }

    public void InstantiatePlayer()
    {
        Instantiate(m_playerPrefab);
    }

    public void Forfeit()
    {
        Player.Instance.Forfeit = true;

        GameState gameState = Game.Instance.ActiveGameState;
        if (gameState is GameState_Level_In || 
            gameState is GameState_Level_Play ||
            gameState is GameState_Level_Pause ||
            gameState is GameState_Level_Out)
        {
            if (CombatEncounter.Instance != null)
                CombatEncounter.Instance.Fail(null);
            else if (ShopEncounter.Instance != null)
                ShopEncounter.Instance.Complete();
        }
        else
        {
            Player.Instance.Die(PlayerDeathType.Forfeit);
        }
    }

    public void Restart()
    {
        ProfileUtils.DeletePlayerProfile();

        UnityEngine.Object[] objects = FindObjectsOfType(typeof(GameObject));
        for (int i = objects.Length - 1; i >= 0; --i)
        {
            Destroy(objects[i]);
        }

        Application.LoadLevel("card_table");
    }
}
