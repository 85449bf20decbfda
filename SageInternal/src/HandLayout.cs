/*
 * Places hand cards on an arc of the configured radius. Position and rotation advance by a fixed
 * step per index and switch to separate capped steps past the card cap. One zoomed card is pushed
 * outward and raised, and the cards on either side are tilted away from it. Selection or
 * bring-to-front sets the zoomed index; deselection or a matching stop clears it. Every index is
 * shifted by StartingOffset.
 */
using UnityEngine;
using System.Collections.Generic;

public class HandLayout : CardContainerLayout
{
    [SerializeField]
    private float m_radius;
    [SerializeField]
    private Vector3 m_cardZoom;
    [SerializeField]
    private Vector3 m_cardZoomRotationOffset;
    [SerializeField]
    private int m_cardCap;
    [SerializeField]
    private Vector3 m_cappedSpacing;
    [SerializeField]
    private Vector3 m_cappedRotation;
    [SerializeField]
    private int m_startingOffset;

    /// <summary>
    /// -1 means no card is zoomed. The stored value excludes the starting offset.
    /// </summary>
    private int m_zoomedCardIndex = -1;
    public int StartingOffset { set { m_startingOffset = value; } }
    private int ZoomedCardIndex { get { return m_zoomedCardIndex + m_startingOffset; } }

    public override Vector3 GetCardTargetPosition(Card a_card, List<Card> a_cards)
    {
        int index = a_cards.IndexOf(a_card) + m_startingOffset;

        // Only the zoomed card has its radius extended by the zoom's z component.
        float radius = ZoomedCardIndex != index ? m_radius : m_radius + m_cardZoom.z;
        // Position follows the card's target yaw: x = -r·sin(yaw) and z = r·cos(yaw), so a yaw of
        // 0 puts the card at z = r before the spacing offset is added.
        float rotation = GetCardTargetRotation(a_card, a_cards).eulerAngles.y;
        float x = radius * -Mathf.Sin(rotation * Mathf.Deg2Rad) + GetOffset(index, m_cardSpacing, m_cappedSpacing).x;
        float y = GetOffset(index, m_cardSpacing, m_cappedSpacing).y;
        // The zoomed card takes the zoom height outright. Cards before it take the height step of
        // their distance to it; with card 4 zoomed, card 1 gets the y of GetOffset(3).
        if (ZoomedCardIndex == index)
        {
            y = m_cardZoom.y;
        }
        else if (ZoomedCardIndex >= 0 && index < ZoomedCardIndex)
        {
            y = GetOffset(ZoomedCardIndex - index, m_cardSpacing, m_cappedSpacing).y;
        }
        float z = radius * Mathf.Cos(rotation * Mathf.Deg2Rad) + GetOffset(index, m_cardSpacing, m_cappedSpacing).z;

        return new Vector3(x, y, z);
    }

    public override Quaternion GetCardTargetRotation(Card a_card, List<Card> a_cards)
    {
        int index = a_cards.IndexOf(a_card) + m_startingOffset;

        Vector3 rotationOffset = Vector3.zero;
        // Cards after the zoomed one are tilted by minus the zoom rotation offset and cards before
        // it by plus, fanning them away from it.
        if (ZoomedCardIndex >= 0)
        {
            if (index > ZoomedCardIndex)
            {
                rotationOffset -= m_cardZoomRotationOffset;
            }
            else if (index < ZoomedCardIndex)
            {
                rotationOffset += m_cardZoomRotationOffset;
            }
        }

        return Quaternion.Euler(GetOffset(index, m_rotation, m_cappedRotation) + rotationOffset);
    }

    public override void OnCardSelected(Card a_card, List<Card> a_cards, bool a_selected)
    {
        base.OnCardSelected(a_card, a_cards, a_selected);

        // The same field as bring-to-front, so whichever call comes last wins.
        m_zoomedCardIndex = a_selected ? a_cards.IndexOf(a_card) : -1;

        // Lift the card out of the pack a little so it doesn't appear buried behind the cards above or below it.
        if (a_selected)
        {
            // Nudges the card's current position at once; the target from GetCardTargetPosition
            // takes over when the cards are next repositioned.
            Vector3 position = a_card.transform.localPosition;
            position.y += m_cardZoom.y;
            a_card.transform.localPosition = position;
        }
    }

    public void BringToFrontStart(Card a_card, List<Card> a_cards)
    {
        m_zoomedCardIndex = a_cards.IndexOf(a_card);
    }

    public void BringToFrontStop(Card a_card, List<Card> a_cards)
    {
        // Clears only if the stopping card is the zoomed one. Adding the offset to both sides
        // makes this a comparison of raw list indices.
        if (ZoomedCardIndex == a_cards.IndexOf(a_card) + m_startingOffset)
        {
            m_zoomedCardIndex = -1;
        }
    }

    private Vector3 GetOffset(int a_index, Vector3 a_baseOffset, Vector3 a_cappedOffset)
    {
        // Worked example with a cap of 5, no starting offset, step s and capped step c: index 3
        // gives 3s, and index 8 gives 5s + 3c.
        int cardCap = m_cardCap + m_startingOffset;
        int index = (cardCap > m_startingOffset) ? Mathf.Min(a_index, cardCap) : a_index;
        Vector3 offset = a_baseOffset * index;

        int overflow = a_index - cardCap;
        if (overflow > 0)
        {
            offset += a_cappedOffset * overflow;
        }

        return offset;
    }
}
