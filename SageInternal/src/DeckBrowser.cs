/*
 * Card browser whose clicks take cards out of the deck through m_deckBuilder.RemoveFromDeck. Cards
 * show New and Pinned marks while held here and lose them on removal. Focus arriving from a
 * CardSetBrowser places the initial selection at the same page offset. Pinned cards cannot be
 * removed. Clicking one opens a one-button dialogue with the card's pinned tip or a default
 * message instead.
 */
using UnityEngine;

public class DeckBrowser : CardBrowser
{
	public override void AddCard(Card a_card, int a_index, string a_flightPath)
	{
        base.AddCard(a_card, a_index, a_flightPath);

        a_card.CardTemplate.New = !a_card.Seen;
        a_card.CardTemplate.Pinned = a_card.CardData.Pinned;
	}

    public override void RemoveCard(Card a_card)
    {
        base.RemoveCard(a_card);
        a_card.CardTemplate.New = false;
        a_card.CardTemplate.Pinned = false;
    }

    protected override void OnSelectableGroupFocus(UISelectableGroup a_selectable, UISelectableGroup a_previous, bool a_focus)
    {
        base.OnSelectableGroupFocus(a_selectable, a_previous, a_focus);

        if (a_focus && a_previous != null)
        {
            CardSetBrowser csb = a_previous.GetComponent<CardSetBrowser>();
            if (csb != null)
            {
                CardBrowserLayout layout = csb.CardBrowserLayout;

                // The same page-offset mapping as CardSetBrowser. For example, selection 7 on a
                // page starting at 5, with this page starting at 0, gives index 2. The loop below
                // then falls back to the nearest earlier card.
                int index = layout.SelectionIndex - layout.PageStartIndex + CardBrowserLayout.PageStartIndex;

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

        // A pinned card stays in the deck, yet the click is still reported as handled by returning
        // true.
        if(!a_card.CardData.Pinned)
        {
            // The index is taken before removal, so afterwards it names the slot the next card
            // moved into.
            int index = m_cards.IndexOf(a_card);

            m_deckBuilder.RemoveFromDeck(a_card);

            if (m_cards.Count > 0)
            {
                UISelectable selectable = null;
                if (index < m_cards.Count)
                    selectable = m_cards[index].Selectable;
                else if (index > 0)
                    selectable = m_cards[index - 1].Selectable;

                UISelectionManager.Instance.SetUICameraSelectedObject(selectable);
            }
            else
            {
                // With the deck empty, focus moves to the card set browser's group, and the
                // previous selection is kept to check whether that switch changed it.
                UISelectable previousSelectable = UISelectionManager.Instance.SelectedObject;

                UISelectionManager.Instance.SetSelectableGroup(m_deckBuilder.CardSetBrowser.SelectableGroup, true, false);

                // HACK: Be sure the card doesn't remain selected or ColbarxController's ChangeSelection won't work.
                if (UISelectionManager.Instance.SelectedObject == previousSelectable)
                {
                    UISelectionManager.Instance.SetUICameraSelectedObject(null);
                    UISelectionManager.Instance.SetUICameraSelectedObject(previousSelectable);
                }
            }
        }
        else
        {
            MenuManager menuManager = MenuManager.Instance;
            Dialogue d = menuManager.ShowDialogue(menuManager.DefaultOneButtonDialogue);

            // A null or empty PinnedTip falls back to the default message key.
            string message = (string.IsNullOrEmpty(a_card.PinnedTip) ? "DECK_BUILDER_PINNED_CARD" : a_card.PinnedTip);
            d.Setup(message, "MENU_NAV_BACK", null);
        }

        return true;
	}
}
