using UnityEngine;

/// <summary>
/// Grid in which every odd row shifts right by half a column, producing a staggered pattern. The
/// whole grid is centered horizontally on the container.
/// </summary>
public class CardSetModificationLayout : CardContainerLayout
{
    private int columns = 1;

    public int Columns
    {
        set
        {
            this.columns = value;
        }
    }

    public override Vector3 GetCardTargetPosition(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        int index = a_cards.IndexOf(a_card);
        // Columns must be at least 1. The default is 1, and zero would divide by zero in the
        // modulo below.
        int row = Mathf.FloorToInt((float)index / (float)this.columns);
        int column = index % this.columns;

        Vector3 localPosition = Vector3.zero;
        float rowShift = (row % 2) * this.m_cardSpacing.x * 0.5F;
        // For example, 3 columns at x spacing 2 gives halfWidth = 2, so the columns sit at -2, 0
        // and 2 before the row shift.
        float halfWidth = ((float)this.columns - 1f) / 2f * this.m_cardSpacing.x;
        localPosition.x = this.m_cardSpacing.x * column + rowShift - halfWidth;
        localPosition.z = this.m_cardSpacing.z * -row;
        return localPosition;
    }
}
