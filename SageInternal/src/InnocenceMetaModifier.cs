/*
 * After a combat encounter that is not a court encounter, applies all of this card's event
 * results. It holds the encounter's continue step until each of those results has reported being
 * applied.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InnocenceMetaModifier : MetaModifier
{
    private List<EncounterEventResult> m_queuedResults = null;
    private int m_combatCount = 0;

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
        if (a_encounter.EncounterEvent.HadCombat && !a_encounter.IsCourtEncounter)
        {
            OnTrigger();
            // A separate copy, so results can be removed as they report while Card.EventResults
            // itself is iterated.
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

    private void OnResultApplied(EncounterEventResult a_result)
    {
        // Unsubscribing here means each result is counted only once.
        a_result.OnResultApplied -= OnResultApplied;
        m_queuedResults.Remove(a_result);
    }
}
