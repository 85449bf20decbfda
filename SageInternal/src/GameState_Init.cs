/*
 * A boot state whose coroutine resets the time scale, sets up input, spawns singletons, and loads
 * the profile and player. It then loads the additive levels between one-frame waits and picks the
 * next state. Dev runs skip menus and profile setup and go to level-in. Otherwise the first run
 * goes to the splash, later runs go to the end screen while its flag is set, then to the map when
 * save data exists, or else to attract.
 */
using UnityEngine;
using System.Collections;

public class GameState_Init : GameState
{
    private bool m_firstRun = true;

    /// <summary>
    /// While m_firstRun is true, Enter pushes the splash menu and Exit pops to it, instead of the
    /// serialized menu.
    /// </summary>
    protected override Menu InitialMenu { get { return m_firstRun ? m_alphaSplashMenu : base.InitialMenu; } }

    [SerializeField]
    private Menu m_alphaSplashMenu;
    
	protected override void OnEnter()
    {
        StartCoroutine(Startup());
	}

	protected override void OnExit()
    {}

    private IEnumerator Startup()
    {
        // just in case
        Time.timeScale = 1.0f;

        Analytics.PostUser();

        // set gamepad state
        InputManager.GamepadEnabled = InputManager.HasGamepad ? InputManager.GamepadEnabled : false;
        if (!Game.IsDevRun)
        {
            UIManager.Instance.UpdateUIInputs(false);
        }

        InitInput();

        // Scene singletons come first, then the global ones, which Game skips when an instance
        // already exists and keeps across scene loads.
        Game.Instance.InstantiateSingletons();
        Game.Instance.InstantiateGlobalSingletons();
        
        // A player is created only if none exists, so re-entering this state keeps the existing
        // one.
        ProfileManager.Instance.Load();
        if (Player.Instance == null)
        {
            Game.Instance.InstantiatePlayer();
        }

        if (!Game.IsDevRun)
        {
            // A missing profile gets a reset, a new player and an immediate save before Init runs.
            if (ProfileManager.Instance.Profile == null)
            {
                ProfileManager.Instance.Reset();
                Player.Instance.InitNewPlayer();
                ProfileManager.Instance.Save();
            }
            Player.Instance.Init();

            CourtCardManager.Instance.Init();

            UIManager.Instance.DeckBuilder.InitPlayerDecks();
        }
        else
        {
            // Dev runs reset the player instead of loading profile data.
            Player.Instance.Reset();
        }
        
        yield return null;

        Game.Instance.LoadAdditiveLevels();
        
        yield return null;

        if (Game.IsDevRun)
        {
            Game.Instance.SetActiveGameState<GameState_Level_In>();
        }
        else
        {
            if (m_firstRun)
            {
                Game.Instance.SetActiveGameState<GameState_AlphaSplash>();
                // Cleared only after the switch, so the Exit called during that switch still sees
                // the first run and pops to the splash menu.
                m_firstRun = false;
            }
            else if (GameState_AlphaEnd.AlphaComplete)
            {
                Game.Instance.SetActiveGameState<GameState_AlphaEnd>();
            }
            else if (ProfileManager.Instance.Profile.SaveData != null)
            {
                ProfileManager.Instance.LoadProgress();
                Game.Instance.SetActiveGameState<GameState_Map>();
            }
            else
            {
                Game.Instance.SetActiveGameState<GameState_Attract>();
            }
        }
    }

    private void InitInput()
    {
        // On the very first run, clear any stored keys.
        if (!PlayerPrefs.HasKey("InControlInput"))
        {
            // HasKey stays true after this, so later runs skip the clear.
            cInput.Clear();
            PlayerPrefs.SetInt("InControlInput", 1);
        }

        // Initilize cInput. Without this, none of the following would work.

        cInput.Init();

        cInput.allowDuplicates = true;

        cInput.SetKey("Left", "A");
        cInput.SetKey("Right", "D");

        cInput.SetKey("Up", "W");
        cInput.SetKey("Down", "S");

        // Map the movement keys onto axes.
        cInput.SetAxis("Move X", "Left", "Right");
        cInput.SetAxis("Move Y", "Down", "Up");

        cInput.SetKey("Attack", "Mouse0"); // Mouse 0
        cInput.SetKey("Stun", "Mouse1");

        cInput.SetKey("Counter", "Q");
        cInput.SetKey("Dodge", "Space");

        cInput.SetKey("Weapon", "Alpha1");
        cInput.SetKey("Artifact", "Alpha2");
        cInput.SetKey("Modifier", "E");
        cInput.SetKey("Pause", "Escape");

        cInput.SetKey("Select", "I");

        cInput.SetKey("Next", "PageDown");
        cInput.SetKey("Prev", "PageUp");

        cInput.SetKey("Info", "Y");

        cInput.SetKey("X", "F");
    }
}
