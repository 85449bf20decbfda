/*
 * Shifts the base straight line by m_offset, so card 0 sits at m_offset and each later card one
 * m_cardSpacing further.
 */
using UnityEngine;

public class CombatModifierHandLayout : CardContainerLayout
{
    [SerializeField]
    private UnityEngine.Vector3 m_offset;

    public override UnityEngine.Vector3 GetCardTargetPosition(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        return m_offset + base.GetCardTargetPosition(a_card, a_cards);
    }
}
