/*
 * Moves chance cards from one chance outcome to another on every choice of an encounter when that
 * encounter starts. Apply and Revert add and remove the handler on the static encounter-start
 * event. The handler reads both outcomes of each choice through GetChoiceResult and edits their
 * CardCount in place. It then calls OnTrigger once if any choice was changed.
 */
using UnityEngine;

public class ChanceCardSwapMetaModifier : MetaModifier 
{
    [SerializeField] private ChanceType m_from;
    [SerializeField] private ChanceType m_to;
    [SerializeField] private bool m_swapAll;
    [SerializeField] private int m_num;

    public override void Apply()
    {
        Encounter.OnEncounterStarted += OnEncounterStarted;
    }

    public override void Revert()
    {
        Encounter.OnEncounterStarted -= OnEncounterStarted;
    }

    private void OnEncounterStarted(Encounter a_encounter)
    {
        // Passing true also collects Choice components on inactive children, so hidden choices are
        // adjusted too.
        Choice[] choices = a_encounter.GetComponentsInChildren<Choice>(true);
        bool isActive = false;
        foreach (Choice choice in choices)
        {
            Choice.ChoiceResult fromResult = GetChoiceResult(m_from, choice);
            Choice.ChoiceResult toResult = GetChoiceResult(m_to, choice);
            // In swap-all mode the whole count moves, and the choice counts as changed even when
            // the source count was already zero.
            if (m_swapAll)
            {
                int fromCount = fromResult.CardCount;
                fromResult.CardCount = 0;
                toResult.CardCount += fromCount;
                isActive = true;
            }
            else if (fromResult.CardCount >= m_num)
            {
                // Only a choice with at least m_num cards is touched. With m_num 2 and a count of
                // 5, the source drops to 3 and the target gains 2.
                fromResult.CardCount -= m_num;
                if (fromResult.CardCount < 0)
                    fromResult.CardCount = 0;
                toResult.CardCount += m_num;
                isActive = true;
            }
        }
        if (isActive)
            OnTrigger();
    }

    private Choice.ChoiceResult GetChoiceResult(ChanceType a_chanceType, Choice a_choice)
    {
        // Maps a chance outcome to the matching result object of the choice; outcomes not listed
        // here give null.
        switch (a_chanceType)
        {
            case ChanceType.Success:
                return a_choice.SuccessResult;
            case ChanceType.HugeSuccess:
                return a_choice.HugeSuccessResult;
            case ChanceType.Failure:
                return a_choice.FailureResult;
            case ChanceType.HugeFailure:
                return a_choice.HugeFailureResult;
        }

        return null;
    }
}
