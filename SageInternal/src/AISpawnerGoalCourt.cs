/*
 * Follows the goal spawner's scheme of self, initial and regular AI refilled toward m_goal while
 * self AI live, but ends through a court trigger instead of completing on a death. When an initial
 * AI with an Actor component dies, an AICourtTrigger is instantiated under it and that death's
 * object and effect container are cached. The trigger is switched on only when this is the
 * encounter's sole spawner and no self, regular or initial AI are alive, and that is rechecked on
 * deaths and whenever any spawner completes. Reanimation switches it off, and the trigger's
 * OnTriggered event calls Complete with the cached values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AISpawnerGoalCourt : AISpawner
{
    [SerializeField]
    private AICourtTrigger m_courtTriggerPrefab;
    [SerializeField]
    private Template[] m_initial;
    [SerializeField]
    private Template[] m_self;
    [SerializeField]
    private float m_delay;
    [SerializeField]
    private float m_interval;
    [SerializeField]
    private int m_goal;

    /// <summary>
    /// Object and container from the initial Actor death that created the trigger, later passed to
    /// Complete when the trigger fires.
    /// </summary>
    private GameObject m_cachedFinalObject;
    private ICombatEffectContainer m_cachedFinalEffectContainer;
    /// <summary>
    /// Null until an initial Actor dies. It is null again after that actor is reanimated or after
    /// the trigger fires.
    /// </summary>
    private AICourtTrigger m_courtTrigger;
    private int m_currentIndex;
    private bool m_isSpawning;
    private readonly List<AI> m_ai = new List<AI>();
    private readonly List<AI> m_deadAI = new List<AI>();
    private readonly List<AI> m_initialAI = new List<AI>();
    private readonly List<AI> m_deadInitialAI = new List<AI>();
    private readonly List<AI> m_selfAI = new List<AI>();

    #region Properties

    public override IEnumerable<AI> AI { get { return m_ai; } }
    public Template[] Initial { get { return m_initial; } }

    #endregion

    #region MonoBehaviour

    private void Start()
    {
        // Lets this spawner recheck its trigger condition when a spawner reports completion.
        // OnDestroy removes it behind a check, because the encounter instance may already be gone
        // by then.
        CombatEncounter.Instance.OnCombatSpawnerComplete += OnOtherSpawnerComplete;

        for (int i = 0; i < m_self.Length; i++)
        {
            var template = m_self[i];
            var ai = Spawn(template);
            var destroyable = ai.GetComponent<Destroyable>();
            destroyable.OnDestroyed += OnSelfAIDestroyed;
            m_selfAI.Add(ai);
        }

        for (int i = 0; i < m_initial.Length; i++)
        {
            var template = m_initial[i];
            var ai = Spawn(template);
            // Only initial AI are flagged IsCourtAI; self and regular AI are not.
            ai.IsCourtAI = true;
            var destroyable = ai.GetComponent<Destroyable>();
            destroyable.OnDestroyed += OnInitialAIDestroyed;
            m_initialAI.Add(ai);
        }

        StartCoroutine(Spawn());
    }

    protected override void OnDestroy()
    {
        if (CombatEncounter.Instance)
        {
            CombatEncounter.Instance.OnCombatSpawnerComplete -= OnOtherSpawnerComplete;
        }

        for (int i = 0; i < m_deadAI.Count; i++)
        {
            var ai = m_deadAI[i];
            if (ai)
            {
                var destroyable = ai.GetComponent<Destroyable>();
                if (destroyable != null)
                {
                    destroyable.OnReanimated -= OnAIReanimated;
                }
            }
        }
        m_deadAI.Clear();

        for (int i = 0; i < m_deadInitialAI.Count; i++)
        {
            var ai = m_deadInitialAI[i];
            if (ai)
            {
                var destroyable = ai.GetComponent<Destroyable>();
                if (destroyable != null)
                {
                    destroyable.OnReanimated -= OnInitialAIReanimated;
                }
            }
        }
        m_deadInitialAI.Clear();

        base.OnDestroy();
    }

    #endregion

    /// <summary>
    /// Same as the goal spawner: a Spawn run cut short by StopAllCoroutines leaves m_isSpawning
    /// true and is restarted from its delay.
    /// </summary>
    public void Reset()
    {
        StopAllCoroutines();

        if (m_isSpawning)
        {
            StartCoroutine(Spawn());
        }
    }

    /// <summary>
    /// Checks both the live and the dead initial lists, so an initial AI still counts as initial
    /// after it dies.
    /// </summary>
    public bool IsInitial(AI a_ai)
    {
        return m_initialAI.Contains(a_ai) || m_deadInitialAI.Contains(a_ai);
    }

    #region Destroyable

    private void OnAIDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
    {
        a_destroyable.OnDestroyed -= OnAIDestroyed;
        a_destroyable.OnReanimated += OnAIReanimated;

        var ai = a_destroyable.GetComponent<AI>();
        m_ai.Remove(ai);
        m_deadAI.Add(ai);

        if (m_selfAI.Count == 0)
        {
            // Spawners.Count == 1 requires this to be the encounter's only spawner entry. Even
            // then, the trigger is activated rather than Complete being called.
            if (CombatEncounter.Instance.Spawners.Count == 1 && m_ai.Count == 0 && m_initialAI.Count == 0)
            {
                m_courtTrigger.IsActive = true;
            }
        }
        else if (!m_isSpawning)
        {
            StartCoroutine(Spawn());
        }
    }

    private void OnAIReanimated(Destroyable a_destroyable)
    {
        a_destroyable.OnDestroyed += OnAIDestroyed;
        a_destroyable.OnReanimated -= OnAIReanimated;

        var ai = a_destroyable.GetComponent<AI>();
        m_ai.Add(ai);
        m_deadAI.Remove(ai);

        // Any reanimated regular AI disables the trigger, because the all-clear no longer holds. A
        // later death or spawner completion that passes the check turns it back on.
        if (m_courtTrigger != null)
        {
            m_courtTrigger.IsActive = false;
        }
    }

    private void OnInitialAIDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
    {
        a_destroyable.OnDestroyed -= OnInitialAIDestroyed;
        a_destroyable.OnReanimated += OnInitialAIReanimated;

        var ai = a_destroyable.GetComponent<AI>();
        m_initialAI.Remove(ai);
        m_deadInitialAI.Add(ai);

        // Only an initial AI with an Actor gets a trigger. It is instantiated as a child of that
        // AI's object, and the death's object and container are kept for Complete.
        var actor = a_destroyable.GetComponent<Actor>();
        if (actor != null)
        {
            m_cachedFinalObject = a_destroyable.gameObject;
            m_cachedFinalEffectContainer = a_container;

            m_courtTrigger = ObjectUtils.Instantiate(m_courtTriggerPrefab, m_cachedFinalObject.transform);
            m_courtTrigger.OnTriggered += OnCourtTrigger;
        }

        if (CombatEncounter.Instance.Spawners.Count == 1 && m_selfAI.Count == 0 && m_ai.Count == 0 && m_initialAI.Count == 0)
        {
            m_courtTrigger.IsActive = true;
        }
    }

    private void OnInitialAIReanimated(Destroyable a_destroyable)
    {
        a_destroyable.OnDestroyed += OnInitialAIDestroyed;
        a_destroyable.OnReanimated -= OnInitialAIReanimated;

        var ai = a_destroyable.GetComponent<AI>();
        m_initialAI.Add(ai);
        m_deadInitialAI.Remove(ai);

        if (m_courtTrigger != null)
        {
            m_courtTrigger.IsActive = false;
        }

        // When such an actor comes back, its trigger is destroyed and the cache is cleared, so a
        // later death of it builds a fresh trigger.
        var actor = a_destroyable.GetComponent<Actor>();
        if (actor != null)
        {
            ObjectUtils.Destroy(m_courtTrigger.gameObject);
            m_courtTrigger = null;
            m_cachedFinalObject = null;
            m_cachedFinalEffectContainer = null;
        }
    }

    private void OnSelfAIDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
    {
        a_destroyable.OnDestroyed -= OnSelfAIDestroyed;
        m_selfAI.Remove(a_destroyable.GetComponent<AI>());

        if (CombatEncounter.Instance.Spawners.Count == 1 && m_selfAI.Count == 0 && m_ai.Count == 0 && m_initialAI.Count == 0)
        {
            m_courtTrigger.IsActive = true;
        }
    }

    /// <summary>
    /// The completing spawner passed in is not used. Only this spawner's own lists and the
    /// encounter's spawner count decide the outcome.
    /// </summary>
    private void OnOtherSpawnerComplete(AISpawner a_spawner)
    {
        if (CombatEncounter.Instance.Spawners.Count == 1 && m_selfAI.Count == 0 && m_ai.Count == 0 && m_initialAI.Count == 0)
        {
            m_courtTrigger.IsActive = true;
        }
    }

    private void OnCourtTrigger(AICourtTrigger a_trigger)
    {
        // The handler is unsubscribed and the field cleared before Complete, so it runs once per
        // trigger.
        m_courtTrigger.OnTriggered -= OnCourtTrigger;
        m_courtTrigger = null;

        Complete(m_cachedFinalObject, m_cachedFinalEffectContainer);
    }

    #endregion

    #region Spawn

    private IEnumerator Spawn()
    {
        m_isSpawning = true;

        yield return new WaitForSeconds(m_delay);

        // Same top-up loop as the goal spawner: it needs a live self AI, cycles m_templates, and
        // counts initial AI toward m_goal.
        while (m_ai.Count + m_initialAI.Count < m_goal && (m_currentIndex < m_templates.Length && m_selfAI.Count > 0))
        {
            var template = m_templates[m_currentIndex++];
            var ai = Spawn(template);
            var destroyable = ai.GetComponent<Destroyable>();
            destroyable.OnDestroyed += OnAIDestroyed;

            if (m_currentIndex >= m_templates.Length)
            {
                m_currentIndex = 0;
            }

            m_ai.Add(ai);

            if (m_ai.Count + m_initialAI.Count >= m_goal)
            {
                break;
            }

            yield return new WaitForSeconds(m_interval);
        }

        m_isSpawning = false;
    }

    #endregion
}
