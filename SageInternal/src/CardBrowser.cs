/*
 * Card container for the deck builder that tracks which bookmark the selected card falls under.
 * Selection changes, whether from input or from the layout's selection-index event, update the
 * bookmark index and raise OnSelectionChanged. Next and previous bookmark navigation finds the
 * nearest bookmark that matches some held card and selects that bookmark's first card through the
 * layout. Clicks and cancels are passed on to the deck builder.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CardBrowser : CardContainer
{
	public delegate void OnSelectionChangedHandler(CardBrowser a_browser);

	[SerializeField]
	private GameObject m_selectionSprite;

	[SerializeField]
	protected UIDeckBuilder m_deckBuilder;

	private int m_bookmarkIndex;

	protected List<Bookmark> m_currentBookmarks = new List<Bookmark>();

	public CardBrowserLayout CardBrowserLayout
	{
		get
		{
			return Layout as CardBrowserLayout;
		}
	}

	public OnSelectionChangedHandler OnSelectionChanged { get; set; }

	public int BookmarkIndex
	{
		get
		{
			return m_bookmarkIndex;
		}
	}

	public List<Bookmark> CurrentBookmarks
	{
		get
		{
			return m_currentBookmarks;
		}
	}

	public UIListSelectableGroup ListSelectableGroup
	{
		get
		{
			return SelectableGroup as UIListSelectableGroup;
		}
	}

	/// <summary>
	/// True only when the base says so and the controller scheme is active, so with any other
	/// scheme the selection sprite stays off.
	/// </summary>
	public override bool HideSelection
	{
		get
		{
			return base.HideSelection && UICamera.currentScheme == UICamera.ControlScheme.Controller;
		}
	}

	public int NextBookmarkIndex
	{
		get
		{
			// Scans forward from the current bookmark and returns the first one that matches at
			// least one held card, or -1; e.g. at index 1, with bookmark 2 matching nothing and
			// bookmark 3 matching, it returns 3.
			if (m_bookmarkIndex < m_currentBookmarks.Count - 1)
			{
				for (int i = m_bookmarkIndex + 1; i < m_currentBookmarks.Count; i++)
				{
					Bookmark bookmark = m_currentBookmarks[i];
					if (Cards.Any((Card c) => bookmark.Check(c)))
					{
						return i;
					}
				}
			}
			return -1;
		}
	}

	public int PrevBookmarkIndex
	{
		get
		{
			// Mirror of NextBookmarkIndex scanning backward; gives -1 when already at the first
			// bookmark or when no earlier bookmark matches a card.
			if (m_bookmarkIndex > 0)
			{
				for (int i = m_bookmarkIndex - 1; i >= 0; i--)
				{
					Bookmark bookmark = m_currentBookmarks[i];
					if (Cards.Any((Card c) => bookmark.Check(c)))
					{
						return i;
					}
				}
			}
			return -1;
		}
	}

	protected override void Start()
	{
		base.Start();
		m_selectionSprite.gameObject.SetActive(false);
		m_cardClickAction = delegate(Card c)
		{
			OnCardClicked(c);
		};
		m_cardCancelAction = OnCardCancelled;
		// Keeps the bookmark index in step when the layout changes its selection index itself.
		CardBrowserLayout.OnSelectionIndexSet += UpdateBookmarkIndex;
	}

	public override void AddCard(Card a_card, int a_index, string a_flightPath)
	{
		base.AddCard(a_card, a_index, a_flightPath);
		RepositionCards();
	}

	protected override void OnCardAdded(Card a_card)
	{
		base.OnCardAdded(a_card);
		a_card.Selectable.SelectableInMotion = m_cardsSelectableInMotion;
	}

	public override void RepositionCards()
	{
		base.RepositionCards();
		CardBrowserLayout.IsDirty = false;
	}

	protected override void OnCardSelected(Card a_card, bool a_selected)
	{
		base.OnCardSelected(a_card, a_selected);
		m_selectionSprite.gameObject.SetActive(a_selected && HideSelection);
		if (!(CardBrowserLayout != null))
		{
			return;
		}
		if (a_selected)
		{
			UpdateBookmarkIndex(a_card);
			if (OnSelectionChanged != null)
			{
				OnSelectionChanged(this);
			}
		}
		// Cards are repositioned only when the layout reports itself dirty; RepositionCards then
		// clears the flag.
		if (CardBrowserLayout.IsDirty)
		{
			RepositionCards();
		}
	}

	public void ResetLayout()
	{
		if (CardBrowserLayout != null)
		{
			CardBrowserLayout.Reset();
		}
		RepositionCards();
	}

	private void GoTo(Card a_card)
	{
		if (!(CardBrowserLayout != null))
		{
			return;
		}
		if (CardBrowserLayout.GoTo(a_card, m_cards))
		{
			UISelectionManager.Instance.SetUICameraSelectedObject(m_cards[CardBrowserLayout.SelectionIndex].Selectable);
		}
	}

	/// <summary>
	/// The given list is kept by reference, not copied; null empties the list currently held, and
	/// in both cases the index returns to the first bookmark.
	/// </summary>
	public virtual void ResetBookmarks(List<Bookmark> a_bookmarks)
	{
		m_bookmarkIndex = 0;
		if (a_bookmarks != null)
		{
			m_currentBookmarks = a_bookmarks;
		}
		else
		{
			m_currentBookmarks.Clear();
		}
	}

	public void GoToNextBookmark()
	{
		int nextBookmarkIndex = NextBookmarkIndex;
		if (nextBookmarkIndex >= 0)
		{
			GoToBookmark(nextBookmarkIndex);
		}
	}

	public void GoToPrevBookmark()
	{
		int prevBookmarkIndex = PrevBookmarkIndex;
		if (prevBookmarkIndex >= 0)
		{
			GoToBookmark(prevBookmarkIndex);
		}
	}

	private void GoToBookmark(int a_index)
	{
		m_bookmarkIndex = a_index;
		// Jumps to the first card in container order that the chosen bookmark accepts; if none
		// matches, only the index changes.
		Card card = Cards.FirstOrDefault((Card c) => m_currentBookmarks[m_bookmarkIndex].Check(c));
		if (card != null)
		{
			GoTo(card);
		}
	}

	private void UpdateBookmarkIndex(int a_selectionIndex)
	{
		UpdateBookmarkIndex(m_cards[a_selectionIndex]);
	}

	/// <summary>
	/// There is no early exit, so the last matching bookmark wins; a card matching bookmarks 0 and
	/// 2 sets the index to 2.
	/// </summary>
	private void UpdateBookmarkIndex(Card a_card)
	{
		for (int i = 0; i < m_currentBookmarks.Count; i++)
		{
			if (m_currentBookmarks[i].Check(a_card))
			{
				m_bookmarkIndex = i;
			}
		}
	}

	protected Bookmark GetBookmark(Card a_card)
	{
		return m_currentBookmarks.FirstOrDefault((Bookmark b) => b.Check(a_card));
	}

	protected virtual bool OnCardClicked(Card a_card)
	{
		return m_deckBuilder.CheckCardClick(a_card);
	}

	protected override void OnSelectableGroupFocus(UISelectableGroup a_selectable, UISelectableGroup a_previous, bool a_focus)
	{
		base.OnSelectableGroupFocus(a_selectable, a_previous, a_focus);
		m_selectionSprite.SetActive(HideSelection && a_focus);
	}

	private void OnCardCancelled(Card a_card)
	{
		m_deckBuilder.SetActiveMode(null);
	}
}
