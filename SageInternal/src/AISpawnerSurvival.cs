/*
 * Keeps up to m_goal AI alive by cycling through m_templates for m_duration seconds, then lets the
 * remaining AI be killed off. Start launches the Spawn coroutine and schedules StopSpawning. Each
 * death restarts the coroutine if it is idle and spawning is still allowed. After the stop,
 * Complete runs once the live list empties, using the most recent death's object and container.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AISpawnerSurvival : AISpawner
{
    [SerializeField]
    private float m_duration;
    [SerializeField]
    private float m_delay;
    [SerializeField]
    private float m_interval;
    [SerializeField]
    private int m_goal;
    
    private int m_currentIndex;
    private bool m_isSpawning;
    private bool m_spawningStopped;
    private GameObject m_lastDestroyedObject;
    private ICombatEffectContainer m_lastDestroyedContainer;
    private readonly List<AI> m_ai = new List<AI>();
    private readonly List<AI> m_deadAI = new List<AI>();

    #region Properties

    public override IEnumerable<AI> AI { get { return m_ai; } }

    #endregion

    #region MonoBehaviour

    private void Start()
    {
        StartCoroutine(Spawn());
        // Invoke finds StopSpawning by its name string, so renaming that method breaks the timer.
        Invoke("StopSpawning", m_duration);
    }

    protected override void OnDestroy()
    {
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

        base.OnDestroy();
    }

    #endregion

    private void StopSpawning()
    {
        m_spawningStopped = true;

        // Complete needs a destroyed object, so the stop alone does not complete if nothing has
        // died yet. In that case a later death that leaves the live list empty completes instead.
        if (m_ai.Count == 0 && m_lastDestroyedObject != null)
        {
            Complete(m_lastDestroyedObject, m_lastDestroyedContainer);
        }
    }

    #region Destroyable

    private void OnAIDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
    {
        a_destroyable.OnDestroyed -= OnAIDestroyed;
        a_destroyable.OnReanimated += OnAIReanimated;

        var ai = a_destroyable.GetComponent<AI>();
        m_ai.Remove(ai);
        m_deadAI.Add(ai);
        // Recorded on every death so that StopSpawning has an object and container to pass to
        // Complete.
        m_lastDestroyedObject = a_destroyable.gameObject;
        m_lastDestroyedContainer = a_container;

        if (m_spawningStopped)
        {
            if (m_ai.Count == 0)
            {
                Complete(a_destroyable.gameObject, a_container);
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
    }

    #endregion

    #region Spawn

    private IEnumerator Spawn()
    {
        m_isSpawning = true;

        yield return new WaitForSeconds(m_delay);

        // The stop flag is checked before each spawn, so a running coroutine ends at its next
        // check after StopSpawning, possibly after finishing its m_interval wait. Example: with
        // m_goal 4 and four alive, nothing spawns; after one death it waits m_delay and spawns
        // one.
        while (m_ai.Count < m_goal && (m_currentIndex < m_templates.Length) && !m_spawningStopped)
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

            if (m_ai.Count >= m_goal)
            {
                break;
            }

            yield return new WaitForSeconds(m_interval);
        }

        m_isSpawning = false;
    }

    #endregion
}
