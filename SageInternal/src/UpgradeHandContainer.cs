/// <summary>
/// Wires each card's selectable events when the card is added and unwires them when it is removed.
/// Key input is passed outward through OnCardInputEvent. Render depth is kept centred on the
/// layout's zoomed card: RefreshCardDepth runs after every add, remove and selection and reads
/// ZoomedCardIndex from an UpgradeHandLayout. With any other layout, RefreshCardDepth does nothing.
/// </summary>
public class UpgradeHandContainer : CardContainer
{
    #region Events
    public UISelectable.OnInputHandler OnCardInputEvent;
    #endregion

    #region Public Functions
    public override void AddCard(Card a_card, int a_index, string a_flightPath)
    {
        base.AddCard(a_card, a_index, a_flightPath);

        a_card.Selectable.OnInput += OnCardInput;
        a_card.Selectable.OnHoverEvent += OnCardHover;
        a_card.Selectable.OnClickEvent += OnCardClick;
        RefreshCardDepth();
    }

    public override void RemoveCard(Card a_card)
    {
        base.RemoveCard(a_card);

        a_card.Selectable.OnInput -= OnCardInput;
        a_card.Selectable.OnHoverEvent -= OnCardHover;
        a_card.Selectable.OnClickEvent -= OnCardClick;
        RefreshCardDepth();
    }

    protected override void OnCardSelected(Card a_card, bool a_selected)
    {
        base.OnCardSelected(a_card, a_selected);

        RefreshCardDepth();
    }
    #endregion

    #region Private Functions
    private void OnCardInput(UnityEngine.KeyCode a_keyCode)
    {
        if (OnCardInputEvent != null)
        {
            OnCardInputEvent(a_keyCode);
        }
    }

    private void OnCardClick(UISelectable a_selectable)
    {
        // With mouse input only, a click hover-selects the card and clears its hover highlight.
        if (UICamera.currentScheme == UICamera.ControlScheme.Mouse)
        {
            Card card = a_selectable.GetComponent<Card>();
            if (card != null)
            {
                card.Selectable.HoverSelect();
                card.CardTemplate.Highlight = false;
            }
        }
    }

    private void OnCardHover(UISelectableItem a_selectable, bool a_isOver)
    {
        Card card = a_selectable.GetComponent<Card>();

        if (card != null)
        {
            // The highlight shows only while the pointer is over a card that is not the selected
            // object.
            card.CardTemplate.Highlight = (UISelectionManager.Instance.SelectedObject != a_selectable && a_isOver);
        }
    }

    private void RefreshCardDepth()
    {
        UpgradeHandLayout layout = Layout as UpgradeHandLayout;

        if (layout != null)
        {
            int selectedIndex = layout.ZoomedCardIndex;

            for (int i = 0; i < m_cards.Count; ++i)
            {
                // Depth falls with distance from the zoomed card. With 5 cards and index 2, the
                // depths are 3, 4, 5, 4, 3, so the zoomed card draws on top.
                int depth = UnityEngine.Mathf.Abs(selectedIndex - i);
                m_cards[i].CardTemplate.Panel.depth = (m_cards.Count - depth);
            }
        }
    }
    #endregion
}
