/*
 * Applies the ConditionCard filters to Card.ActivatedCard. The check fails when no card is
 * activated.
 */
using UnityEngine;

public class ConditionCardActivate : ConditionCard
{
    protected override bool Check()
    {
        Card card = Card.ActivatedCard;
        if (card == null)
        {
            return false;
        }

        return Check(card);
    }
}
