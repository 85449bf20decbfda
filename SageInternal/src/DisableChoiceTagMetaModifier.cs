/*
 * Treats the choice tag as flags: Apply clears its bits from the player's choice filter and Revert
 * sets them again.
 */
using UnityEngine;

public class DisableChoiceTagMetaModifier : MetaModifier 
{
    [SerializeField] private Choice.ChoiceTag m_choiceTag;

    public override void Apply()
    {
        Player.Instance.ChoiceFilter &= ~m_choiceTag;
    }

    public override void Revert()
    {
        Player.Instance.ChoiceFilter |= m_choiceTag;
    }
}
