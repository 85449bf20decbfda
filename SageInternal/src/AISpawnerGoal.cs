/*
 * Runs a goal-based spawn. At Start it spawns every m_self template and every m_initial template
 * once, then a coroutine tops up regular AI from m_templates until live regular plus initial AI
 * reach m_goal. Refilling continues only while at least one self AI is alive, and a regular death
 * restarts the coroutine if it is idle. Each AI moves between a live list and a dead list as it
 * dies and is reanimated, and OnDestroy removes the reanimation handlers that dead AI still carry.
 * Complete fires from a death handler, or from the parent Destroyable's destruction, once the live
 * lists are empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AISpawnerGoal : AISpawner
{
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
    
    private int m_currentIndex;
    private bool m_isSpawning;
    private readonly List<AI> m_ai = new List<AI>();
    private readonly List<AI> m_deadAI = new List<AI>();
    private readonly List<AI> m_initialAI = new List<AI>();
    private readonly List<AI> m_deadInitialAI = new List<AI>();
    private readonly List<AI> m_selfAI = new List<AI>();
    /// <summary>
    /// Set only when ObjectUtils.GetParent finds a Destroyable; it is kept so OnDestroy can
    /// unsubscribe from it.
    /// </summary>
    private Destroyable m_parentDestroyable;

    #region Properties

    public override IEnumerable<AI> AI { get { return m_ai; } }

    #endregion

    #region MonoBehaviour

    private void Start()
    {
        var destroyable = ObjectUtils.GetParent<Destroyable>(transform);
        m_parentDestroyable = destroyable;
        if (destroyable != null)
        {
            destroyable.OnDestroyed += OnDestroyed;
        }

        // With an empty m_self, m_selfAI stays empty and the Spawn coroutine's loop never runs, so
        // only initial AI appear.
        for (int i = 0; i < m_self.Length; i++)
        {
            var template = m_self[i];
            var ai = Spawn(template);
            var aiDestroyable = ai.GetComponent<Destroyable>();
            aiDestroyable.OnDestroyed += OnSelfAIDestroyed;
            m_selfAI.Add(ai);
        }

        for (int i = 0; i < m_initial.Length; i++)
        {
            var template = m_initial[i];
            var ai = Spawn(template);
            var aiDestroyable = ai.GetComponent<Destroyable>();
            aiDestroyable.OnDestroyed += OnInitialAIDestroyed;
            m_initialAI.Add(ai);
        }

        StartCoroutine(Spawn());
    }

    protected override void OnDestroy()
    {
        // Only dead AI carry a reanimation handler. The if (ai) test skips entries whose object
        // Unity has already destroyed.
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

        if (m_parentDestroyable != null)
        {
            m_parentDestroyable.OnDestroyed -= OnDestroyed;
        }

        base.OnDestroy();
    }

    #endregion

    /// <summary>
    /// StopAllCoroutines halts Spawn mid-loop without resetting m_isSpawning, so a true flag means
    /// a run was cut short. That run restarts from its m_delay wait, and m_currentIndex keeps its
    /// place in the template cycle.
    /// </summary>
    public void Reset()
    {
        StopAllCoroutines();

        if (m_isSpawning)
        {
            StartCoroutine(Spawn());
        }
    }

    #region Destroyable

    private void OnDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
    {
        // When the parent dies, spawning stops and the self AI are removed. Each one is
        // unsubscribed before Destroy so that OnSelfAIDestroyed cannot run for it and edit
        // m_selfAI while this loop walks it.
        StopAllCoroutines();

        for (int i = 0; i < m_selfAI.Count; i++)
        {
            // Clear self AI
            var destroyable = m_selfAI[i].GetComponent<Destroyable>();
            destroyable.OnDestroyed -= OnSelfAIDestroyed;
            Destroy(m_selfAI[i].gameObject);
        }
        m_selfAI.Clear();

        if (m_ai.Count == 0 && m_initialAI.Count == 0)
        {
            Complete(a_destroyable.gameObject, a_container);
        }
    }

    private void OnAIDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
    {
        a_destroyable.OnDestroyed -= OnAIDestroyed;
        a_destroyable.OnReanimated += OnAIReanimated;

        var ai = a_destroyable.GetComponent<AI>();
        m_ai.Remove(ai);
        m_deadAI.Add(ai);

        // While self AI live, a regular death only triggers refilling, and completion is checked
        // only once none remain. Example: m_goal 3, one of three regular AI dies, and the
        // coroutine is idle, so Spawn restarts and adds one after m_delay.
        if (m_selfAI.Count == 0)
        {
            if (m_ai.Count == 0 && m_initialAI.Count == 0)
            {
                Complete(a_destroyable.gameObject, a_container);
            }
        }
        else if (!m_isSpawning)
        {
            StartCoroutine(Spawn());
        }
    }

    /// <summary>
    /// A reanimated AI counts toward the goal again and gets its death handler back. Reanimation
    /// itself neither starts nor stops spawning.
    /// </summary>
    private void OnAIReanimated(Destroyable a_destroyable)
    {
        a_destroyable.OnDestroyed += OnAIDestroyed;
        a_destroyable.OnReanimated -= OnAIReanimated;

        var ai = a_destroyable.GetComponent<AI>();
        m_ai.Add(ai);
        m_deadAI.Remove(ai);
    }

    private void OnInitialAIDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
    {
        a_destroyable.OnDestroyed -= OnInitialAIDestroyed;
        a_destroyable.OnReanimated += OnInitialAIReanimated;

        var ai = a_destroyable.GetComponent<AI>();
        m_initialAI.Remove(ai);
        m_deadInitialAI.Add(ai);

        if (m_selfAI.Count == 0 && m_ai.Count == 0 && m_initialAI.Count == 0)
        {
            Complete(a_destroyable.gameObject, a_container);
        }
    }

    private void OnInitialAIReanimated(Destroyable a_destroyable)
    {
        a_destroyable.OnDestroyed += OnInitialAIDestroyed;
        a_destroyable.OnReanimated -= OnInitialAIReanimated;

        var ai = a_destroyable.GetComponent<AI>();
        m_initialAI.Add(ai);
        m_deadInitialAI.Remove(ai);
    }

    private void OnSelfAIDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
    {
        a_destroyable.OnDestroyed -= OnSelfAIDestroyed;
        m_selfAI.Remove(a_destroyable.GetComponent<AI>());

        if (m_selfAI.Count == 0 && m_ai.Count == 0 && m_initialAI.Count == 0)
        {
            Complete(a_destroyable.gameObject, a_container);
        }
    }

    #endregion

    #region Spawn

    private IEnumerator Spawn()
    {
        m_isSpawning = true;

        yield return new WaitForSeconds(m_delay);

        // The loop needs a live self AI and a non-empty m_templates. The index wraps to 0 after
        // the last template, so templates repeat in order. Example: with m_goal 3, one live
        // initial AI and no regular AI, it spawns two with one m_interval wait between them, then
        // breaks after the second without a final wait.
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
