/*
 * On a huge-success chance card, applies every event result of this modifier's card and keeps the
 * coroutine running until each result has reported being applied. m_queuedResults holds the
 * results still pending and is shared between the coroutine and the OnResultApplied callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class DealersSpiteMetaModifier : MetaModifier
{
    List<EncounterEventResult> m_queuedResults;

    public override void Apply()
    {
        UIManager.Instance.EncounterEventPanel.OnChanceCardChosen.Add(OnChanceCardChosen);
    }

    public override void Revert()
    {
        UIManager.Instance.EncounterEventPanel.OnChanceCardChosen.Remove(OnChanceCardChosen);
    }

    private IEnumerator OnChanceCardChosen(ChanceCard a_card)
    {
        if (a_card.ChanceType == ChanceType.HugeSuccess)
        {
            OnTrigger();
            // A copy, so removals in the callback do not alter Card.EventResults while it is being
            // iterated.
            m_queuedResults = new List<EncounterEventResult>(Card.EventResults);
            foreach (var result in Card.EventResults)
            {
                // Subscribed before Apply so a result that reports completion during Apply is
                // still removed from the queue.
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
        // Each result unsubscribes itself so later applications of it do not reach this modifier.
        a_result.OnResultApplied -= OnResultApplied;
        m_queuedResults.Remove(a_result);
    }
}
