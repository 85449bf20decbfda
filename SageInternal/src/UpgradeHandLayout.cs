/*
 * Fans upgrade cards around the zoomed card. Each card's offset from m_zoomedCardIndex scales
 * m_rotation to give its rotation. The card is then placed on a circle of m_radius at that yaw,
 * plus linear m_cardSpacing steps, and its height grows with distance from the zoomed card.
 * Selecting a card makes it the zoom index and sets every card's height at once. Deselecting sets
 * the index to -1, and emptying the hand resets it to 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpgradeHandLayout : CardContainerLayout
{
    #region Editor Fields
    [SerializeField]
    private float m_radius;
    #endregion

    #region Member Variables
    private int m_zoomedCardIndex;
    #endregion

    #region Properties
    public int ZoomedCardIndex
    {
        get { return m_zoomedCardIndex; }
    }
    #endregion

    #region Public Functions
    public override Vector3 GetCardTargetPosition(Card a_card, List<Card> a_cards)
    {
        // The offset is positive for cards before the zoomed one. The zoomed card gets 0, so it
        // has no rotation and sits at (0, 0, radius).
        int index = m_zoomedCardIndex - a_cards.IndexOf(a_card);
        float radius = m_radius;
        float angle = GetCardTargetRotation(a_card, a_cards).eulerAngles.y;

        float x = radius * -Mathf.Sin(angle * Mathf.Deg2Rad) + (m_cardSpacing.x * index);
        float y = m_cardSpacing.y * Mathf.Abs(index);
        float z = radius * Mathf.Cos(angle * Mathf.Deg2Rad) + (m_cardSpacing.z * index);

        return new Vector3(x, y, z);
    }

    public override Quaternion GetCardTargetRotation(Card a_card, List<Card> a_cards)
    {
        int index = m_zoomedCardIndex - a_cards.IndexOf(a_card);
        Quaternion rotation = Quaternion.Euler(m_rotation * index);
        return rotation;
    }

    public override void OnCardSelected(Card a_card, List<Card> a_cards, bool a_selected)
    {
        base.OnCardSelected(a_card, a_cards, a_selected);

        if (a_selected)
            m_zoomedCardIndex = a_cards.IndexOf(a_card);
        else
            m_zoomedCardIndex = -1;

        if (a_selected)
        {
            for (int i = 0; i < a_cards.Count; ++i)
            {
                int offset = m_zoomedCardIndex - i;
                Vector3 position = a_cards[i].transform.localPosition;
                // Only the height is set immediately; x and z keep their current values.
                position.y = m_cardSpacing.y * Mathf.Abs(offset);
                a_cards[i].transform.localPosition = position;
            }
        }
    }

    public override void OnCardRemoved(Card a_card, int a_index, List<Card> a_cards)
    {
        base.OnCardRemoved(a_card, a_index, a_cards);

        if (a_cards.Count == 0)
        {
            m_zoomedCardIndex = 0;
        }
    }
    #endregion
}
