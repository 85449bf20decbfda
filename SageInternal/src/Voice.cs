/*
 * Plays voice lines one at a time through a single instance, choosing them from a tree of
 * VoiceGroup children whenever a trigger is posted. PostTrigger exposes the trigger only during a
 * synchronous Evaluate pass, in which clips call Play or Queue. DoPlay then plays the current
 * clip, waits for it to end plus a pause, and advances to the queued clip. A self-repeating Invoke
 * of OnIdle posts the Idle trigger after m_idleTime, and OnObjectSelected restarts that timer on
 * selection, navbar visibility and game-state changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Voice : MonoBehaviour
{
    public enum Trigger
    {
        None = -1,

        ViewCard,
        DeckBuilder,
        DeckBuilderError,
        NewMap,
        CombatStart,
        CombatSuccess,
        CombatFailure,
        ShopStart,
        ShopPurchase,
        CourtCollect,
        TokenCollect,
        DieWounds,
        DieStarvation,
        FoodReduced,
        Starving,
        SuitCollect,
        ActivateCard,
        Idle
    }


    /// <summary>
    /// Static, so VoiceClip.Awake can register here whether or not a Voice instance exists yet.
    /// </summary>
    private static List<VoiceClip> m_allClips = new List<VoiceClip>();


    private static Voice m_instance = null;
    public static Voice Instance { get { return m_instance; } }

    [SerializeField]
    private float m_stopTime = 0.5f;

    [SerializeField]
    private float m_pauseTime = 0.75f;

    [SerializeField]
    private float m_idleTime = 10.0f;

    //----

    private VoiceGroup[] m_groups;

    private VoiceClip m_currentClip = null;
    public VoiceClip CurrentClip { get { return m_currentClip; } }

    private VoiceClip m_queuedClip = null;
    public VoiceClip QueuedClip { get { return m_queuedClip; } }

    private Trigger m_activeTrigger = Trigger.None;
    public Trigger ActiveTrigger { get { return m_activeTrigger; } }

    //-------

    private void Awake()
    {
        m_instance = this;

        // Groups are gathered once, so groups added later are never evaluated.
        m_groups = ObjectUtils.GetChildren<VoiceGroup>(transform).ToArray();
    }

    private void OnDestroy()
    {
        m_instance = null;
    }

    private void Start()
    {
        UIManager.Instance.PrimaryNavBar.OnObjectSelected += new MainNavBar.SelectableDelegate(OnObjectSelected);
        UIManager.Instance.PrimaryNavBar.OnButtonVisibilityChanged += new NavBar.ButtonVisibilityDelegate(OnButtonVisibilityChanged);
        Game.Instance.OnGameStateExited += new Game.GameStateDelegate(OnGameStateExited);
    }

    private void Update()
    {
        // If the selection becomes invalid while the idle timer runs, OnObjectSelected cancels the
        // timer and does not restart it.
        if((IsInvoking("OnIdle")) && (!UIManager.Instance.PrimaryNavBar.SelectedObject.IsValid))
        {
            OnObjectSelected(UIManager.Instance.PrimaryNavBar.SelectedObject);
        }
    }

    //-------

    public static bool Add(VoiceClip a_clip)
    {
        // Returns false when a clip with the same Id is already listed, but the clip is added in
        // both cases.
        bool exists = false;

        for(int i = 0; i < m_allClips.Count; ++i)
        {
            if(m_allClips[i].Id == a_clip.Id)
            {
                exists = true;
                break;
            }
        }

        m_allClips.Add(a_clip);

        return !exists;
    }

    public static void Remove(VoiceClip a_clip)
    {
        m_allClips.Remove(a_clip);
    }
    
    //-------

    public void PostTrigger(Trigger a_trigger)
    {
        // Conditions can see the trigger only during this synchronous pass; afterwards it goes
        // back to None.
        m_activeTrigger = a_trigger;
        Evaluate();
        m_activeTrigger = Trigger.None;
    }

    public void Play(VoiceClip a_clip)
    {
        // Stopping all coroutines ends any running DoPlay loop and drops any queued clip; if a
        // clip was playing, the new one starts after m_stopTime, 0.5 s by default.
        StopAllCoroutines();

        float initialDelay = 0.0f;

        if(m_currentClip != null)
        {
            m_currentClip.Stop();
            initialDelay = m_stopTime;
        }

        m_currentClip = a_clip;
        m_queuedClip = null;

        StartCoroutine(DoPlay(initialDelay));
    }

    public void Queue(VoiceClip a_clip)
    {
        m_queuedClip = a_clip;
    }

    //-------

    private void Evaluate()
    {
        for(int i = 0; i < m_groups.Length; ++i)
        {
            VoiceGroup group = m_groups[i];
            group.Evaluate();
        }
    }

    private void LoadFromProfile()
    {
        for(int i = 0; i < m_groups.Length; ++i)
        {
            VoiceGroup group = m_groups[i];
            group.LoadFromProfile();
        }
    }

    private void OnObjectSelected(UISelectable a_selectable)
    {
        // CancelInvoke clears the idle timer, which is rescheduled only for a valid selection
        // outside a GameState while navbar buttons are shown.
        CancelInvoke();

        if((a_selectable != null) && (a_selectable.IsValid))
        {
            // Do not play idle voice when object is GameObject && in GameState
            if ((ObjectUtils.GetParent<GameState>(a_selectable.transform.parent) == null) && (!UIManager.Instance.PrimaryNavBar.AllButtonsHidden))
            {
                Invoke("OnIdle", m_idleTime);
            }
        }
    }

    private void OnButtonVisibilityChanged(NavBar a_navBar)
    {
        OnObjectSelected(UIManager.Instance.PrimaryNavBar.SelectedObject);
    }

    private void OnGameStateExited(GameState a_gameState)
    {
        // Clip progress is restored from the profile once the init game state has been left.
        if(a_gameState is GameState_Init)
        {
            LoadFromProfile();
        }

        OnObjectSelected(UIManager.Instance.PrimaryNavBar.SelectedObject);
    }

    private void OnIdle()
    {
        PostTrigger(Trigger.Idle);
        // Reschedules itself, so Idle is posted every m_idleTime until something cancels the
        // timer.
        Invoke("OnIdle", m_idleTime);
    }

    //-------

    private IEnumerator DoPlay(float a_initialDelay)
    {
        if(a_initialDelay > 0.0f)
        {
            yield return new WaitForSeconds(a_initialDelay);
        }

        // After each clip and pause, the queued clip becomes current, and null ends the loop; the
        // idle timer is then restarted from the current selection.
        while(m_currentClip != null)
        {
            m_currentClip.Play();

            while(m_currentClip.IsPlaying)
            {
                yield return null;
            }

            if(m_pauseTime > 0.0f)
            {
                yield return new WaitForSeconds(m_pauseTime);
            }

            m_currentClip = m_queuedClip;
            m_queuedClip = null;

            //---

            OnObjectSelected(UIManager.Instance.PrimaryNavBar.SelectedObject);
        }
    }

}
