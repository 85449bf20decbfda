/*
 * On every m_combatInterval-th encounter that had combat, applies this card's event results when
 * the encounter continues and holds the coroutine until each result reports it was applied.
 * Encounters without combat don't count, so at interval 3 the rewards fire on the 3rd, 6th and 9th
 * combat; Revert does not reset the count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RingOfRewardMetaModifier : MetaModifier
{
    [SerializeField]
    private int m_combatInterval = 3;

    private List<EncounterEventResult> m_queuedResults;

    private int m_combatCount;

    public override void Apply()
    {
        Encounter.OnEncounterContinue.Add(OnEncounterContinue);
    }

    public override void Revert()
    {
        Encounter.OnEncounterContinue.Remove(OnEncounterContinue);
    }

    private IEnumerator OnEncounterContinue(Encounter a_encounter)
    {
        if (a_encounter.EncounterEvent.HadCombat)
        {
            if (++m_combatCount % m_combatInterval == 0)
            {
                OnTrigger();

                // The queue is filled and handlers attached before Apply, so a result that
                // finishes during Apply is still removed.
                m_queuedResults = new List<EncounterEventResult>(Card.EventResults);
                foreach (EncounterEventResult result in Card.EventResults)
                {
                    result.OnResultApplied += OnResultApplied;
                    result.Apply();
                }

                while (m_queuedResults.Count > 0)
                {
                    yield return null;
                }
            }
        }
    }

    private void OnResultApplied(EncounterEventResult a_result)
    {
        // Each handler detaches itself, so a later trigger does not attach it twice.
        a_result.OnResultApplied -= OnResultApplied;
        m_queuedResults.Remove(a_result);
    }
}
