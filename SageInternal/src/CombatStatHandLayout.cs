/*
 * Singles out the first card in the list: it keeps the base line position but gets
 * m_firstCardScaleOffset added to its scale. Every later card keeps the base scale and is shifted
 * by m_firstCardPositionOffset.
 */
using UnityEngine;

public class CombatStatHandLayout : CardContainerLayout
{
    [SerializeField]
    private UnityEngine.Vector3 m_firstCardPositionOffset;

    [SerializeField]
    private UnityEngine.Vector3 m_firstCardScaleOffset;

    public override UnityEngine.Vector3 GetCardTargetPosition(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        UnityEngine.Vector3 targetCardPosition = base.GetCardTargetPosition(a_card, a_cards);
        // The position offset goes to every card except index 0, moving the rest of the line
        // relative to the first card.
        if (a_cards.IndexOf(a_card) != 0)
            targetCardPosition += this.m_firstCardPositionOffset;
        return targetCardPosition;
    }

    public override UnityEngine.Vector3 GetCardTargetScale(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        UnityEngine.Vector3 scale = this.m_cardScale;
        if (a_cards.IndexOf(a_card) == 0)
            scale += m_firstCardScaleOffset;
        return scale;
    }
}
