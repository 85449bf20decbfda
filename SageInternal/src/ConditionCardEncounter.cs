/*
 * Applies the ConditionCard filters to the current encounter's card. The check fails when there is
 * no encounter instance or it has no card.
 */
using UnityEngine;

public class ConditionCardEncounter : ConditionCard
{
    protected override bool Check()
    {
        Encounter encounter = Encounter.Instance;
        if (encounter == null)
        {
            return false;
        }

        EncounterCard card = encounter.Card;
        if (card == null)
        {
            return false;
        }

        return Check(card);
    }
}
