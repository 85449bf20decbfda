/*
 * Lays out cards as one page of m_pageSize slots centred on the container, with every card outside
 * the page pushed past the nearer edge and turned to m_offScreenRotation. The page start comes
 * from m_pageStartIndex, except under controller input, where it is derived from the selection so
 * the selected card stays in the middle slot. OnCardSelected, GoTo, SetSelectionIndex and Reset
 * move the selection and page and raise IsDirty, which callers read and clear to know a re-layout
 * is due. OnSelectionIndexSet receives the clamped index each time SetSelectionIndex runs.
 */
using UnityEngine;

public class CardBrowserLayout : CardContainerLayout
{
    public delegate void OnSelectionIndexSetHandler(int a_index);

    [SerializeField]
    protected UnityEngine.Vector3 m_offScreenSpacing;

    [SerializeField]
    protected UnityEngine.Vector3 m_offScreenRotation;

    /// <summary>
    /// Page start for non-controller input; OnCardSelected moves it one card at a time, while GoTo
    /// sets it directly and caps it.
    /// </summary>
    protected int m_pageStartIndex;

    private int m_selectionIndex;

    /// <summary>
    /// Set by every selection or page change here; only the IsDirty setter clears it.
    /// </summary>
    private bool m_isDirty;

    [SerializeField]
    protected int m_pageSize = 5;

    public int SelectionIndex
    {
        get
        {
            return m_selectionIndex;
        }
    }

    public int PageSize
    {
        get
        {
            return m_pageSize;
        }
    }

    public bool IsDirty
    {
        get
        {
            return m_isDirty;
        }
        set
        {
            m_isDirty = value;
        }
    }

    public OnSelectionIndexSetHandler OnSelectionIndexSet { get; set; }

    public int PageStartIndex
    {
        get
        {
            // Under controller input the page is centred on the selection: selection 7 with page
            // size 5 gives start 5. Selection 0 gives start -2, so card 0 still lands in the
            // centre slot and the slots to its left stay empty.
            return UICamera.currentScheme == UICamera.ControlScheme.Controller ? (m_selectionIndex - m_pageSize / 2) : m_pageStartIndex;
        }
    }

    public override Vector3 GetCardTargetPosition(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        // A card missing from the list gets index -1 and falls into the before-page branch.
        int index = a_cards.IndexOf(a_card);
        int startIndex = this.PageStartIndex;

        if (index >= startIndex && index < (startIndex + m_pageSize))
            return m_cardSpacing * (index - startIndex - (m_pageSize - 1) * 0.5f);
        else
        {
            // Off-page cards continue from just past the page edge and then step by
            // m_offScreenSpacing per card of distance. fromPageStart is positive after the page and
            // zero or negative before it.
            int fromPageStart = index - startIndex;
            if(fromPageStart > 0)
                return m_cardSpacing * (m_pageSize - (m_pageSize - 1) * 0.5f) + m_offScreenSpacing * (float)(fromPageStart);
            return m_cardSpacing * (-1f - (m_pageSize - 1) * 0.5f) + m_offScreenSpacing * (float)(fromPageStart);
        }
    }

    public override Quaternion GetCardTargetRotation(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        int index = a_cards.IndexOf(a_card);
        int startIndex = this.PageStartIndex;

        if (index >= startIndex && index < (startIndex + m_pageSize))
            return base.GetCardTargetRotation(a_card, a_cards);
        else
            return Quaternion.Euler(m_offScreenRotation);
    }

    public override void OnCardSelected(Card a_card, System.Collections.Generic.List<Card> a_cards, bool a_selected)
    {
        base.OnCardSelected(a_card, a_cards, a_selected);
        // startIndex is read before the selection changes, so the edge checks below compare
        // against the page as it was last shown.
        int startIndex = this.PageStartIndex;
        if (a_selected)
        {
            this.SetSelectionIndex(a_cards.IndexOf(a_card), a_cards);
            // A selection just past either edge shifts the page by one card toward it; deselection
            // changes nothing.
            if (this.m_selectionIndex >= startIndex + this.m_pageSize)
            {
                this.m_pageStartIndex += 1;
                this.m_isDirty = true;
            }
            else if (this.m_selectionIndex < startIndex)
            {
                this.m_pageStartIndex--;
                this.m_isDirty = true;
            }
            this.m_isDirty = true;
        }
    }

    public void SetSelectionIndex(int a_index, System.Collections.Generic.List<Card> a_cards)
    {
        // The handler and later page logic always see the clamped value, for example index 9 in a
        // list of 6 becomes 5.
        m_selectionIndex = Mathf.Clamp(a_index, 0, a_cards.Count - 1);
        // The handler runs after the field is updated, so reading SelectionIndex inside it returns
        // the new value.
        if (this.OnSelectionIndexSet != null)
            OnSelectionIndexSet(this.m_selectionIndex);
        m_isDirty = true;
    }

    public bool GoTo(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        int index = a_cards.IndexOf(a_card);
        // A card that is not in the list gives -1, which the overload rejects with false.
        return this.GoTo(index, a_cards);
    }

    public bool GoTo(int a_index, System.Collections.Generic.List<Card> a_cards)
    {
        // Out-of-range indexes leave selection and page untouched.
        if (a_index >= 0 && a_index < a_cards.Count)
        {
            this.SetSelectionIndex(a_index, a_cards);
            // The page start is capped so a full page still fits: 12 cards with page size 5 cap it
            // at 7, so GoTo(9) shows cards 7 to 11. With fewer cards than a page the start is 0.
            int max = a_cards.Count >= m_pageSize ? a_cards.Count - m_pageSize : 0;
            this.m_pageStartIndex = a_index > max ? max : a_index;
            this.m_isDirty = true;
            return true;
        }
        return false;
    }

    public void Reset()
    {
        // OnSelectionIndexSet is not raised here, unlike SetSelectionIndex.
        this.m_selectionIndex = 0;
        this.m_pageStartIndex = 0;
        this.m_isDirty = true;
    }
}
