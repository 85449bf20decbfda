/*
 * Card browser that keeps category markers in step with the cards it shows and hands clicked cards
 * to m_deckBuilder.AddToDeck. When a card is added, a marker is created for its bookmark if the
 * marker manager has none yet. When a card is removed, that marker is destroyed once no remaining
 * card matches the bookmark. Every reposition also moves the markers. When focus arrives from a
 * DeckBrowser, the initial selection lands at the same on-page offset. After a click, a
 * neighbouring card is selected, or focus passes to the deck browser if this browser is empty.
 */
using System.Linq;
using UnityEngine;

public class CardSetBrowser : CardBrowser
{
    [SerializeField]
    private CategoryMarkerManager m_markerManager = null;

    public CategoryMarkerManager MarkerManager { get { return m_markerManager; } }

    /// <summary>
    /// Markers are moved after the base pass, using the same card list and layout, so they follow
    /// the positions just computed.
    /// </summary>
    public override void RepositionCards()
    {
        base.RepositionCards();

        RepositionMarkers();
    }

    public void RepositionMarkers()
    {
        m_markerManager.RepositionMarkers(m_cards, CardBrowserLayout, CurrentBookmarks, BookmarkIndex, false);
    }

	public override void AddCard(Card a_card, int a_index, string a_flightPath)
	{
        Bookmark bookmark = GetBookmark(a_card);
        if (bookmark != null)
        {
            if (!m_markerManager.CheckExisiting(bookmark))
            {
                m_markerManager.CreateMarker(bookmark);
            }
        }

        // The template shows New only for cards not yet seen, and RemoveCard clears it again.
        a_card.CardTemplate.New = !a_card.Seen;

        base.AddCard(a_card, a_index, a_flightPath);
	}

    public override void RemoveCard(Card a_card)
    {
        base.RemoveCard(a_card);
        
        Bookmark bookmark = GetBookmark(a_card);
        // Destroys the marker once no remaining card matches the bookmark. A card without a
        // bookmark has no marker, as in AddCard.
        if (bookmark != null && m_cards.FirstOrDefault(card => bookmark.Check(card)) == null)
        {
            m_markerManager.DestroyMarker(bookmark);
        }

        a_card.CardTemplate.New = false;
    }

    protected override void OnSelectableGroupFocus(UISelectableGroup a_selectable, UISelectableGroup a_previous, bool a_focus)
    {
        base.OnSelectableGroupFocus(a_selectable, a_previous, a_focus);

        if (a_focus && a_previous != null)
        {
            DeckBrowser db = a_previous.GetComponent<DeckBrowser>();
            if (db != null)
            {
                CardBrowserLayout layout = db.CardBrowserLayout;

                // Maps the other browser's selection to the same offset within this browser's
                // current page. For example, selection 13 on a page starting at 10, with this page
                // starting at 20, gives index 23.
                int index = layout.SelectionIndex - layout.PageStartIndex + CardBrowserLayout.PageStartIndex;

                // Walks back from that index to the nearest existing card, so a shorter list still
                // gets a selection. If the index is negative or no card is found, InitialSelection
                // is left as it was.
                for (int pos = index; pos >= 0; pos--)
                {
                    if (m_cards.Count > pos && m_cards[pos] != null)
                    {
                        SelectableGroup.InitialSelection = m_cards[pos].Selectable;
                        break;
                    }
                }
            }
        }
    }

	protected override bool OnCardClicked(Card a_card)
	{
        if (!base.OnCardClicked(a_card))
            return false;

        // The index is taken before AddToDeck so that it still names the clicked card's old slot
        // afterwards.
        int index = m_cards.IndexOf(a_card);

        m_deckBuilder.AddToDeck(a_card);

        UISelectable selectable = null;

        if (m_cards.Count > 0)
        {
            // When the clicked slot is now past the end, the previous card is chosen. For example,
            // with 4 cards left and index 4, index 3 is selected.
            if (index < m_cards.Count)
                selectable = m_cards[index].Selectable;
            else if (index > 0)
                selectable = m_cards[index - 1].Selectable;

            UISelectionManager.Instance.SetUICameraSelectedObject(selectable);
        }
        else
        {
            // With the browser empty, the selection before the group switch is kept so the code
            // can tell whether the switch changed it.
            UISelectable previousSelectable = UISelectionManager.Instance.SelectedObject;

            UISelectionManager.Instance.SetSelectableGroup(UIManager.Instance.DeckBuilder.DeckBrowser.SelectableGroup, true, false);

            // HACK: Be sure the card doesn't remain selected or ColbarxController's ChangeSelection won't work.
            if (UISelectionManager.Instance.SelectedObject == previousSelectable)
            {
                UISelectionManager.Instance.SetUICameraSelectedObject(null);
                UISelectionManager.Instance.SetUICameraSelectedObject(previousSelectable);
            }
        }

        return true;
	}
}
