/*
 * Arranges the stock on a circle of m_radius around the selected card: the selected card goes to
 * m_selectedPosition and m_selectedRotation, cards fewer than half of m_cardCapacity steps away go
 * on the circle, and all others are parked at (0, 0, m_radius) with a yaw of 180. OnCardSelected
 * updates the selection, has the card's container reposition its cards, and hands the card to
 * Shop.Instance.Selection.
 */
using UnityEngine;

public class ShopStockLayout : CardContainerLayout
{
    [SerializeField]
    private float m_radius;

    [SerializeField]
    private UnityEngine.Vector3 m_selectedPosition;

    [SerializeField]
    private UnityEngine.Vector3 m_selectedRotation;

    private int m_selectionIndex;

    [SerializeField]
    private int m_cardCapacity = 8;

    public int SelectionIndex
    {
        get
        {
            return this.m_selectionIndex;
        }
        set
        {
            this.m_selectionIndex = value;
        }
    }

    public override UnityEngine.Vector3 GetCardTargetPosition(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        int index = a_cards.IndexOf(a_card);

        if (index == this.m_selectionIndex)
            return this.m_selectedPosition;
        else if (Mathf.Abs(index - this.m_selectionIndex) < this.m_cardCapacity / 2)
        {
            index -= m_selectionIndex;
            // Capacity 8 gives 45 degrees per step, so a card two steps before the selection is at
            // -90.
            float angle = 180.0f / (this.m_cardCapacity / 2) * index;

            // Step 2 at 90 degrees lands at (m_radius, 0, 0); a full half-capacity step count
            // would reach (0, 0, m_radius), where parked cards sit.
            float px = m_radius * Mathf.Sin(angle * Mathf.Deg2Rad);
            float py = 0f;
            float pz = m_radius * -Mathf.Cos(angle * Mathf.Deg2Rad);

            return new UnityEngine.Vector3(px, py, pz);
        }
        return new UnityEngine.Vector3(0, 0, this.m_radius);
    }

    public override UnityEngine.Quaternion GetCardTargetRotation(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        int index = a_cards.IndexOf(a_card);

        if (index == this.m_selectionIndex)
            return Quaternion.Euler(this.m_selectedRotation);
        else if (Mathf.Abs(index - this.m_selectionIndex) < this.m_cardCapacity / 2)
        {
            index -= m_selectionIndex;
            float angle = 180.0f / (this.m_cardCapacity / 2) * index;

            // The yaw matches the circle angle used for the position.
            return UnityEngine.Quaternion.Euler(0, angle, 0);
        }
        return Quaternion.Euler(0, 180, 0);
    }

    public override void OnCardSelected(Card a_card, System.Collections.Generic.List<Card> a_cards, bool a_selected)
    {
        base.OnCardSelected(a_card, a_cards, a_selected);
        if (a_selected)
        {
            int index = a_cards.IndexOf(a_card);
            if (index != this.m_selectionIndex)
            {
                this.m_selectionIndex = index;
                // Positions are refreshed only when the selection actually changes, and before the
                // shop selection is updated.
                a_card.Container.RepositionCards();
                Shop.Instance.Selection = a_card;
            }
        }
    }
}
