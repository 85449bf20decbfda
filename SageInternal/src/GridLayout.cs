/*
 * Lays cards out in pages of m_columns by m_rows: within a page the columns are centred on x and
 * rows step along -z, and each further page is shifted along x by m_pageOffset times the
 * transform's world x scale. The y component of m_cardSpacing is applied unchanged to every card.
 */
using UnityEngine;

public class GridLayout : CardContainerLayout
{
    [SerializeField]
    private int m_columns;

    [SerializeField]
    private int m_rows;

    [SerializeField]
    private float m_pageOffset = 2000f;

    public int Columns
    {
        get
        {
            return m_columns;
        }
    }

    public int Rows
    {
        get
        {
            return m_rows;
        }
    }

    public int PageCapacity
    {
        get
        {
            return this.m_columns * this.m_rows;
        }
    }

    public float PageOffset
    {
        get
        {
            return this.m_pageOffset;
        }
    }

    public override UnityEngine.Vector3 GetCardTargetPosition(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        int index = a_cards.IndexOf(a_card);
        // Integer division first: 4 columns, 2 rows, index 9 gives (9 / 4) % 2 = row 0 of its
        // page.
        float yindex = index / m_columns % m_rows;
        // Index 9 with 4 columns gives 1 - 1.5 = -0.5 column widths from the centre.
        float xindex = index % m_columns - (m_columns - 1.0f) / 2.0f;
        // Index 9 on a 4 by 2 page is page 1, so it shifts right by one m_pageOffset.
        var pageout = UnityEngine.Vector3.right * (this.m_pageOffset * (index / (m_columns * m_rows)));
        UnityEngine.Vector3 r = this.m_cardSpacing;
        // Only the page shift is multiplied by lossyScale.x; the column spacing is not.
        r.x = r.x * xindex + pageout.x * this.transform.lossyScale.x;
        r.z *= -yindex;
        return r;
    }
}
