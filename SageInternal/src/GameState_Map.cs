/*
 * Map state that starts or resumes a dungeon run and acts as the ITransition given to dungeon
 * setup, so setup's waits can be skipped. With no dungeon, Startup builds one sized from the
 * encounter deck count and the level's maximum map size. With a dungeon, it continues the current
 * encounter, then shows a pending encounter event or repositions and focuses the map. The skip
 * button sets a flag that cuts short every WaitForSeconds run through this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//////////////////////////////////////////////////////////////////////////////////////

public class GameState_Map : GameState, ITransition
{
    //==============================

    [SerializeField]
    UISelectable m_skipSelectable = null;

    [SerializeField]
    UISelectableGroup m_skipSelectableGroup = null;

    //==============================

    bool m_skip;

    //==============================

    void Awake()
    {
        // Requires m_skipSelectable to be assigned; a click goes to SkipTransition.
        m_skipSelectable.ClickAction = c => { SkipTransition(); };
    }

    //------------------------------

    protected override void OnEnter()
    {
        StartCoroutine(Startup());
    }

    //------------------------------

    protected override void OnExit()
    {
    }

    //------------------------------

    IEnumerator Startup()
    {
        // Reset on each entry so a skip from an earlier visit does not end this visit's waits at
        // once.
        m_skip = false;

        if (DungeonManager.Instance.Dungeon == null)
        {
            Player player = Player.Instance;
            Encounter.EncounterHistory.Clear();
            UISelectionManager.Instance.UnlockGroup();
            UISelectionManager.Instance.BlockSelection();
            Debug.Log("Beginning run for " + CourtCardManager.Instance.CurrentCourtCard.gameObject.name);

            // Setup a new dungeon map
            yield return StartCoroutine(DungeonManager.Instance.SetupNewDungeon(player.PlayerDeckData.EncounterDeckData.Count, player.LevelInfo.MaxMapSize, this));
        }
        else
        {
            Debug.Log("Resuming run for " + CourtCardManager.Instance.CurrentCourtCard.gameObject.name);

            // Resume a previous session
            if (Encounter.Instance != null)
            {
                // Continue is stepped by hand rather than started as a coroutine, so each value it
                // yields is yielded from this coroutine.
                IEnumerator enumerator = Encounter.Instance.Continue();
                while (enumerator.MoveNext())
                    yield return enumerator.Current;
            }

            if (UIManager.Instance.EncounterEventPanel.EncounterEvent != null)
            {
                UIManager.Instance.EncounterEventPanel.Show();
            }
            else if (Map.Instance.MapLayout != null)
            {
                yield return StartCoroutine(Map.Instance.RepositionCards());
                yield return StartCoroutine(Map.Instance.Focus());
            }
        }
    }

    //------------------------------

    void SkipTransition()
    {
        // Skipping also releases the selection group and blocks selection before raising the flag.
        UISelectionManager.Instance.UnlockGroup();
        UISelectionManager.Instance.BlockSelection();
        m_skip = true;
    }

    //------------------------------

    public bool Skip
    {
        get { return m_skip; }
    }

    //------------------------------

    public IEnumerator WaitForSeconds(float a_time)
    {
        float startTime = Time.time;

        // Ends once a_time scaled seconds have passed or the skip flag is set; with a_time 2 and a
        // skip after 0.5 s, it ends on the next frame.
        while (!m_skip && (Time.time - startTime) < a_time)
            yield return null;
    }
}
