/*
 * Puts the browser page on an arc: the rotation getter gives each on-page card a yaw of m_rotation
 * per slot from the centre, and the position getter places the card m_radius along that yaw,
 * raised by m_cardSpacing.y per index and moved by m_positionOffset. Off-page cards take the arc
 * point of the slot just past the nearer edge and are then pushed by m_offScreenSpacing per card.
 * Paging and selection come from CardBrowserLayout.
 */
using UnityEngine;
using System;

public class DeckBrowserLayout : CardBrowserLayout
{
    [SerializeField]
    private float m_radius;

    [SerializeField]
    private UnityEngine.Vector3 m_positionOffset;

    public override UnityEngine.Vector3 GetCardTargetPosition(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        int index = a_cards.IndexOf(a_card);
        // Only the y Euler angle of the computed rotation is used; values in 0 to 360 give the
        // same sine and cosine as signed ones.
        float angle = this.GetCardTargetRotation(a_card, a_cards).eulerAngles.y;

        // Yaw 0 gives (0, y, m_radius); yaw 90 gives (-m_radius, y, 0).
        float px = m_radius * -Mathf.Sin(angle * Mathf.Deg2Rad);
        // Height grows with the absolute list index, not the page slot.
        float py = this.m_cardSpacing.y * index;
        float pz = m_radius * Mathf.Cos(angle * Mathf.Deg2Rad);

        int startIndex = this.PageStartIndex;
        if (index >= startIndex && index < (startIndex + m_pageSize))
            return new UnityEngine.Vector3(px, py, pz) + m_positionOffset;
        // Before the page pageOffset is negative, so the card two places before the start is
        // pushed two steps back.
        int pageOffset = index - startIndex;
        // Cards after the page subtract m_pageSize - 1 so that the first card past the page gets an
        // off-screen step of 1.
        if (pageOffset > 0)
            return new UnityEngine.Vector3(px, py, pz) + m_positionOffset + m_offScreenSpacing * (pageOffset - m_pageSize + 1);
        else
            return new UnityEngine.Vector3(px, py, pz) + m_positionOffset + m_offScreenSpacing * pageOffset;
    }

    public override UnityEngine.Quaternion GetCardTargetRotation(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        int index = a_cards.IndexOf(a_card);
        int startIndex = this.PageStartIndex;
        if (index >= startIndex && index < (startIndex + this.m_pageSize))
        {
            // Page size 5 gives slot factors -2 to 2; with m_rotation (0,10,0) the yaws run from
            // -20 to 20.
            return UnityEngine.Quaternion.Euler(this.m_rotation * (index - startIndex - (this.m_pageSize - 1) * 0.5f));
        }
        // Every off-page card on one side shares one factor, -3 before and 3 after for a page of
        // 5, so they stack at one arc point.
        float offset = (index < startIndex) ? -1f - (this.m_pageSize - 1) * 0.5f : this.m_pageSize - (this.m_pageSize - 1) * 0.5f;
        // With m_offScreenRotation (0,5,0), m_rotation (0,10,0) and factor 3, a card after the
        // page gets a yaw of 45.
        return Quaternion.Euler(this.m_offScreenRotation * offset + m_rotation * offset);
    }
}
