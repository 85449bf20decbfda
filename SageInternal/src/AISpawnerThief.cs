/*
 * A Spawn coroutine started from Start creates each template once, after m_delay and spaced by
 * m_interval, and subscribes to both death and escape for each one. Whichever happens first
 * unsubscribes the other, so each thief is removed from m_ai only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each thief leaves the live list either by dying or by escaping. When none remain after the last
/// spawn, the encounter completes.
/// </summary>
public class AISpawnerThief: AISpawner
{
    [SerializeField]
    private float m_delay;
    [SerializeField]
    private float m_interval;

    private readonly List<AI> m_ai = new List<AI>();
    /// <summary>
    /// Set in the same iteration as the last spawn, before its interval wait, so a thief that
    /// leaves during that wait can already complete the encounter. With no templates it is never
    /// set.
    /// </summary>
    private bool m_allSpawned;

    #region Properties

    public override IEnumerable<AI> AI { get { return m_ai; } }

    #endregion

    #region MonoBehaviour

    private void Start()
    {
        StartCoroutine(Spawn());
    }

    #endregion

    #region Destroyable

    private void OnAIDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
    {
        a_destroyable.OnDestroyed -= OnAIDestroyed;
        a_destroyable.GetComponent<ThiefController>().OnEscape -= OnAIEscape;

        m_ai.Remove(a_destroyable.GetComponent<AI>());

        if (m_ai.Count == 0 && m_allSpawned)
        {
            Complete(a_destroyable.gameObject, a_container);
        }
    }

    private void OnAIEscape(ThiefController a_controller)
    {
        a_controller.OnEscape -= OnAIEscape;
        a_controller.GetComponent<Destroyable>().OnDestroyed -= OnAIDestroyed;

        m_ai.Remove(a_controller.GetComponent<AI>());

        if (m_ai.Count == 0 && m_allSpawned)
        {
            // An escape has no destroyed object or effect container, so Complete receives nulls.
            Complete(null, null);
        }
    }

    #endregion

    #region Spawn

    private IEnumerator Spawn()
    {
        yield return new WaitForSeconds(m_delay);

        var encounter = CombatEncounter.Instance;

        for (var i = 0; i < m_templates.Length; i++)
        {
            var template = m_templates[i];

            var prefab = template.Prefab;
            var prefabController = prefab.GetComponent<ThiefController>();
            // The model is selected on the template prefab's controller before Spawn, not on the
            // spawned instance. The argument is true when the dev flag or a stolen equipment card
            // is present and no stolen equipment has been assigned yet.
            prefabController.SelectModelPrefab((encounter.DevStealEquipment || encounter.StolenEquipmentCard != null) && !encounter.HasStolenEquipmentBeenAssigned);

            var ai = Spawn(template);

            var destroyable = ai.GetComponent<Destroyable>();
            destroyable.OnDestroyed += OnAIDestroyed;

            var controller = ai.GetComponent<ThiefController>();
            controller.OnEscape += OnAIEscape;
            controller.Init();

            m_ai.Add(ai);
            if (i == m_templates.Length - 1)
            {
                m_allSpawned = true;
            }
            yield return new WaitForSeconds(m_interval);
        }
    }

    #endregion
}
