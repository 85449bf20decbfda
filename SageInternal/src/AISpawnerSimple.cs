/*
 * A coroutine Start spawns the templates and subscribes to each one's death. Deaths and
 * reanimations move AI between the live and dead lists, and completion compares the dead count
 * with the template count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns every template once, in order, after m_delay and spaced by m_interval. It completes when
/// every template has spawned and its live list becomes empty.
/// </summary>
public class AISpawnerSimple : AISpawner
{
    [SerializeField]
    private float m_delay;
    [SerializeField]
    private float m_interval;

    private readonly List<AI> m_ai = new List<AI>();
    private readonly List<AI> m_deadAI = new List<AI>();

    #region Properties

    public override IEnumerable<AI> AI { get { return m_ai; } }

    #endregion

    #region MonoBehaviour

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine. The m_interval wait also follows the last
    /// spawn, which only delays the end of this coroutine.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(m_delay);

        for (var i = 0; i < m_templates.Length; i++)
        {
            var template = m_templates[i];
            var ai = Spawn(template);
            var destroyable = ai.GetComponent<Destroyable>();
            destroyable.OnDestroyed += OnAIDestroyed;
            m_ai.Add(ai);
            yield return new WaitForSeconds(m_interval);
        }
    }

    protected override void OnDestroy()
    {
        // Only dead AI hold a reanimation subscription, so only they are unsubscribed; destroyed
        // objects are skipped by the if (ai) test.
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

    #region Callbacks

    private void OnAIDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
    {
        a_destroyable.OnDestroyed -= OnAIDestroyed;
        a_destroyable.OnReanimated += OnAIReanimated;

        // Example: with three templates, after the third death m_ai is empty and m_deadAI holds 3,
        // so Complete runs. A reanimated AI leaves m_deadAI, so the count has to reach 3 again.
        var ai = a_destroyable.GetComponent<AI>();
        m_ai.Remove(ai);
        m_deadAI.Add(ai);

        // This only fires once every template has spawned and every spawned AI is dead.
        if (m_ai.Count == 0 && m_deadAI.Count == m_templates.Length)
        {
            Complete(a_destroyable.gameObject, a_container);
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
}
