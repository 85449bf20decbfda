/*
 * On every m_steps-th player move, applies this card's event results and holds the after-move
 * coroutine until each result reports it was applied; with 4 steps, that is moves 4, 8 and 12.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TorturedDestinyMetaModifier : MetaModifier
{
    [SerializeField]
    private int m_steps = 4;

    private List<EncounterEventResult> m_queuedResults;

    /// <summary>
    /// Counts every move since this instance was created; Revert does not reset it.
    /// </summary>
    private int m_count;

    public override void Apply()
    {
        Map.Instance.PlayerCounter.OnAfterMove.Add(OnAfterPlayerMove);
    }

    public override void Revert()
    {
        Map.Instance.PlayerCounter.OnAfterMove.Remove(OnAfterPlayerMove);
    }

    private IEnumerator OnAfterPlayerMove(MapLayoutSlot a_slot)
    {
        if (++m_count % m_steps == 0)
        {
            OnTrigger();

            m_queuedResults = new List<EncounterEventResult>(Card.EventResults);
            foreach (EncounterEventResult result in Card.EventResults)
            {
                result.OnResultApplied += OnResultApplied;
                // Handlers are attached before Apply, so a result that completes at once still
                // leaves the queue.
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
        a_result.OnResultApplied -= OnResultApplied;
        m_queuedResults.Remove(a_result);
    }
}
