/*
 * Runs a deck-building screen where the player picks a deck mode, then moves cards between a
 * browser of available cards and a browser of that mode's deck, with the player's deck data
 * updated on every move. Available cards come from an instantiated copy of the player's card set;
 * a card leaves that copy when it joins a deck and is added back when it is removed. A private
 * State, written only by SetState, decides which nav bar buttons work. Menu pushes and pops end in
 * one-shot callbacks that set the next state and hand selection to a group. Init builds each
 * mode's deck from the deck data that InitPlayerDecks cleans up or fills, and exiting goes through
 * a dialogue to Complete, which saves and leaves the screen.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UIDeckBuilder : MonoBehaviour
{
    /// <summary>
    /// Screen states. SetState clears the fill and inspect buttons before each change, so only the
    /// states it re-enables them for offer them.
    /// </summary>
    enum State
    {
        SelectMode,
        Evaluate,

        Browse,
        Clearing,
        Filling,

        Inspect,
        Zoom,

        Complete,

        MenuTransition
    }

    /// <summary>
    /// One entry per deck type. Each mode owns a container holding its deck cards while it is not
    /// the active mode.
    /// </summary>
    [SerializeField]
    private DeckBuilderMode[] m_modes;
    [SerializeField]
    private UISelectableGroup m_modeSelectableGroup;
    [SerializeField]
    private Transform m_decks;

    [SerializeField]
    private EvaluationPanel m_evaluatePanel;

    [SerializeField]
    private DeckBuilderNavBar m_navBar;

    [SerializeField]
    private CardSetBrowser m_cardSetBrowser;

    [SerializeField]
    private DeckBrowser m_deckBrowser;

    /// <summary>
    /// Cards are built here before being dealt into the card set browser when a mode opens.
    /// </summary>
    [SerializeField]
    private CardContainer m_cardSetRightContainer;

    /// <summary>
    /// Discard target: cards leaving the browsers or mode containers are dealt here and the
    /// container is then cleared.
    /// </summary>
    [SerializeField]
    private CardContainer m_cardSetLeftContainer;

    [SerializeField]
    private Transform m_modeTransform;
    [SerializeField]
    private Vector3 m_modeSpacing;

    [SerializeField]
    private Light m_light;
    [SerializeField]
    private Color m_counterFullColour;
    [SerializeField]
    private Color m_counterEmptyColour;

    [SerializeField]
    private Dialogue m_promptDialoguePrefab;

    /// <summary>
    /// Written only at the end of SetState, so code running inside a SetState call still sees the
    /// previous state.
    /// </summary>
    private State m_state;
    /// <summary>
    /// Working copy of the player's card set. It holds only the cards not currently in a deck.
    /// </summary>
    private CardSet m_cardSet;
    private DeckBuilderMode m_activeMode;

    public DeckBuilderMode ActiveMode { get { return m_activeMode; } }
    public DeckBuilderMode[] Modes { get { return m_modes; } }

    public DeckBrowser DeckBrowser { get { return m_deckBrowser; } }
    public CardSetBrowser CardSetBrowser { get { return m_cardSetBrowser; } }

    /// <summary>
    /// Raised by ModeSelected after the light has started moving toward the selected mode.
    /// </summary>
    private DeckBuilderMode.OnModeActionedHandler m_onModeSelected;
    public DeckBuilderMode.OnModeActionedHandler OnModeSeletected { get { return m_onModeSelected; } set { m_onModeSelected = value; } }

    /// <summary>
    /// Kept so a running tween can be destroyed before a new one starts.
    /// </summary>
    private GoTween m_lightTween;
    private GoTween m_lightColourTween;

    /// <summary>
    /// Checks every mode against the working card set without stopping at the first failure. With
    /// no modes it is true.
    /// </summary>
    public bool AllDecksReady
    {
        get
        {
            bool result = true;
            foreach (DeckBuilderMode dbMode in m_modes)
            {
                if (!dbMode.IsReady(m_cardSet))
                    result = false;
            }
            return result;
        }
    }

    /// <summary>
    /// Needs an active mode: m_activeMode is null during mode selection and after Complete, and
    /// reading this then throws.
    /// </summary>
    public bool ActiveModeReady
    {
        get
        {
            return m_activeMode.IsReady(m_cardSet);
        }
    }

    /// <summary>
    /// Hooks each mode's events to this builder and refreshes the bookmark bumpers and title
    /// whenever either browser's selection changes, passing that browser's current bookmark index.
    /// </summary>
    void Start()
    {
        foreach (DeckBuilderMode mode in m_modes)
        {
            mode.OnModeActivated += SetActiveMode;
            mode.OnModeSelected += ModeSelected;
            mode.OnBack += OnModeBack;
        }

        m_deckBrowser.OnSelectionChanged += (CardBrowser c) =>
        {
            UpdateBookmarkControls(c, c.BookmarkIndex, m_activeMode);
        };

        m_cardSetBrowser.OnSelectionChanged += (CardBrowser c) =>
        {
            UpdateBookmarkControls(c, c.BookmarkIndex, m_activeMode);
        };
    }

    /// <summary>
    /// Browse is the only state that enables both buttons. Inspect keeps the inspect button only
    /// with the mouse, so pressing it again returns to Browse through InspectCard.
    /// </summary>
    void SetState(State a_state)
    {
        EnableFillRemainder(false);
        EnableInspect(false);

        switch (a_state)
        {
            case State.SelectMode:
                break;

            case State.Evaluate:
                break;

            case State.Browse:
                EnableFillRemainder(true);
                EnableInspect(true);
                break;

            case State.Filling:
                break;

            case State.Inspect:
                EnableInspect(UICamera.currentScheme == UICamera.ControlScheme.Mouse);
                break;

            case State.Zoom:
                break;

            case State.Complete:
                // Complete tears the screen down. StopAllCoroutines has to come before
                // StartCoroutine, otherwise it would also stop the discard it just started.
                CardCamera.Instance.Remove(CardCamera.Instance.DeckBuilderCamera);
                UISelectionManager.Instance.UnlockGroup();
                UISelectionManager.Instance.BlockSelection();
                ProfileManager.Instance.Save();
                StopAllCoroutines();
                StartCoroutine(DiscardAllCards());
                m_activeMode = null;
                Game.Instance.SetActiveGameState<GameState_Cabinet>();
                break;

            case State.MenuTransition:
                break;
        }
        m_state = a_state;
    }

    /// <summary>
    /// Replaces the working set with a fresh copy and cleans the deck data against it. If both the
    /// encounter and equipment deck lists are empty, the decks are filled automatically; otherwise
    /// pinned cards are added.
    /// </summary>
    public void InitPlayerDecks()
    {
        Player player = Player.Instance;
        CloneCardSet(player.CardSet);
        player.PlayerDeckData.CleanUp(m_cardSet);
        if (player.PlayerDeckData.EncounterDeckData.Count == 0 && player.PlayerDeckData.EquipmentDeckData.Count == 0)
        {
            player.PlayerDeckData.AutoFill(m_cardSet);
        }
        else
        {
            player.PlayerDeckData.AddPinnedCardData(m_cardSet);
        }
    }

    public void Init()
    {
        CreateModeDecks(m_modes, DeckManager.Instance.OffscreenContainer);
        SetActiveMode(null);
        CardCamera.Instance.Add(CardCamera.Instance.DeckBuilderCamera);
    }

    /// <summary>
    /// Destroys any earlier copy so repeated calls leave one working set, parented under this
    /// builder.
    /// </summary>
    private void CloneCardSet(CardSet a_cardSet)
    {
        if(m_cardSet != null)
            Destroy(m_cardSet.gameObject);
        m_cardSet = Instantiate(Player.Instance.CardSet) as CardSet;
        m_cardSet.transform.parent = transform;
    }

    /// <summary>
    /// Passing null returns to mode selection; any other mode opens it for browsing.
    /// </summary>
    public void SetActiveMode(DeckBuilderMode a_mode)
    {
        StartCoroutine(DoSetActiveMode(a_mode));
    }

    /// <summary>
    /// Deals the old mode's cards away, then deals in the new mode's cards. Selection is blocked
    /// and the state is MenuTransition until a menu callback sets the next state.
    /// </summary>
    IEnumerator DoSetActiveMode(DeckBuilderMode a_mode)
    {
        MenuManager menuManager = MenuManager.Instance;

        foreach (DeckBuilderMode mode in m_modes)
        {
            // Info panels are refreshed on every switch, so deck changes made while browsing show
            // up in the mode list.
            mode.RefreshInfoPanel();
        }

        m_cardSetLeftContainer.Clear();
        m_cardSetRightContainer.Clear();
        CardContainer outContainer = m_cardSetLeftContainer;
        CardContainer inContainer = m_cardSetRightContainer;

        UISelectionManager.Instance.UnlockGroup();
        UISelectionManager.Instance.BlockSelection();

        SetState(State.MenuTransition);

        // Deal all the cards from deck builder off the screen
        if (m_activeMode != null)
        {
            // Available cards are dealt to the discard side within one frame, while deck cards go
            // back to the old mode's container one per frame. Each loop depends on DealCard taking
            // the card out of its source browser, or it would never end.
            while (m_cardSetBrowser.Cards.Count > 0)
            {
                CardManager.Instance.DealCard(m_cardSetBrowser, outContainer);
            }

            while (m_deckBrowser.Cards.Count > 0)
            {
                CardManager.Instance.DealCard(m_deckBrowser, m_activeMode.Container);
                yield return null;
            }

            m_activeMode.Container.RepositionCards();
        }

        m_deckBrowser.ResetLayout();
        m_cardSetBrowser.ResetLayout();
        m_activeMode = a_mode;
        List<Bookmark> bookmarks = new List<Bookmark>();
        // Add the new mode's cards and transition
        if (m_activeMode != null)
        {            
            CardCamera.Instance.Add(CardCamera.Instance.DeckBuilderSecondaryCamera);

            foreach (DeckBuilderMode mode in m_modes)
            {
                // Hide(true) for every mode except the new one.
                mode.Hide(mode != m_activeMode);
            }

            bookmarks = m_activeMode.Bookmarks;
            m_deckBrowser.ResetBookmarks(bookmarks);
            m_cardSetBrowser.ResetBookmarks(bookmarks);

            // Only cards of the mode's type are shown. New cards are built from the working set in
            // the right container and then dealt into the set browser in sorted order.
            List<Card> cards = m_cardSet.Cards.Where(c => m_activeMode.CheckCardType(c)).ToList();
            cards = Sort(cards, m_activeMode);

            foreach (Card card in cards)
            {
                Card builtCard = CardManager.Instance.BuildCard(card, inContainer, true, card.CardData);
                CardManager.Instance.DealCard(inContainer, m_cardSetBrowser, builtCard);
            }

            // The mode's deck cards are moved out of its container into the deck browser; the loop
            // runs until the container is empty.
            while (m_activeMode.Container.Cards.Count > 0)
            {
                CardManager.Instance.DealCard(m_activeMode.Container, m_deckBrowser);
            }

            // Subscribed before the push so the completion callback is heard; the handler removes
            // itself.
            menuManager.DeckBuilderInspectMenu.OnTransitionsComplete += OnInspectTransitionComplete;
            menuManager.Push(menuManager.DeckBuilderInspectMenu, false);

            m_cardSetBrowser.RepositionMarkers();
        }
        else
        {
            // Returning to mode selection: every mode is shown, bookmarks are reset with an empty
            // list, and the bumpers are cleared.
            CardCamera.Instance.Remove(CardCamera.Instance.DeckBuilderSecondaryCamera);
        
            foreach (DeckBuilderMode mode in m_modes)
            {
                mode.Hide(false);
            }

            m_deckBrowser.ResetBookmarks(bookmarks);
            m_cardSetBrowser.ResetBookmarks(bookmarks);
            UpdateBookmarkControls(null, 0, m_activeMode);

            menuManager.DeckBuilderSelectModeMenu.OnTransitionsComplete += OnSelectModeTransitionComplete;
            menuManager.PopTo(menuManager.DeckBuilderSelectModeMenu);
        }

        UpdateCounter();
    }

    private void OnModeBack(DeckBuilderMode a_mode)
    {
        Exit();
    }

    /// <summary>
    /// Selection goes to the deck browser if it has cards, otherwise to the set browser. If both
    /// are empty no group is set, but the state still becomes Browse. It unsubscribes even when the
    /// menu is hiding, so it fires once per push.
    /// </summary>
    void OnInspectTransitionComplete(Menu a_menu, bool a_isShowing)
    {
        if (a_isShowing)
        {
            if(m_deckBrowser.Cards.Count > 0)
            {
                UISelectionManager.Instance.UnlockGroup();
                m_deckBrowser.SelectableGroup.InitialSelection = m_deckBrowser.SelectableGroup.Selectables[0];
                UISelectionManager.Instance.SetSelectableGroup(m_deckBrowser.SelectableGroup, true, false);
            }
            else if(m_cardSetBrowser.Cards.Count() > 0)
            {
                UISelectionManager.Instance.UnlockGroup();
                m_cardSetBrowser.SelectableGroup.InitialSelection = m_cardSetBrowser.SelectableGroup.Selectables[0];
                UISelectionManager.Instance.SetSelectableGroup(m_cardSetBrowser.SelectableGroup, true, false);
            }
            SetState(State.Browse);
        }

        MenuManager.Instance.DeckBuilderInspectMenu.OnTransitionsComplete -= OnInspectTransitionComplete;
    }

    /// <summary>
    /// One-shot handler: once the mode menu is showing, selection goes to the mode group.
    /// </summary>
    void OnSelectModeTransitionComplete(Menu a_menu, bool a_isShowing)
    {
        if (a_isShowing)
        {
            SetState(State.SelectMode);
            UISelectionManager.Instance.UnlockGroup();
            UISelectionManager.Instance.SetSelectableGroup(m_modeSelectableGroup, true, true);
        }

        MenuManager.Instance.DeckBuilderSelectModeMenu.OnTransitionsComplete -= OnSelectModeTransitionComplete;
    }

    void CreateModeDecks(DeckBuilderMode[] a_modes, CardContainer a_from)
    {
        foreach(DeckBuilderMode mode in a_modes)
        {
            CreateModeDeck(mode, a_from);
        }
    }

    /// <summary>
    /// The mode's CardType picks the encounter or equipment deck data; any other type gets an empty
    /// deck. Cards are dealt in reversed sort order. The container's layout must be a
    /// DeckBuilderDeckLayout, or the as-cast yields null and Recalculate throws.
    /// </summary>
    void CreateModeDeck(DeckBuilderMode a_mode, CardContainer a_from)
    {
        List<Card> deck = new List<Card>();

        // Create cards based on player deck data
        if (typeof(EncounterCard).IsAssignableFrom(a_mode.CardType))
        {
            foreach (Domain.Model.Data.CardData cardData in Player.Instance.PlayerDeckData.EncounterDeckData)
            {
                Card card = CardManager.Instance.BuildCard(cardData, a_from, true);
			    deck.Add(card);
            }
        }
        else if (typeof(EquipmentCard).IsAssignableFrom(a_mode.CardType))
        {
            foreach (Domain.Model.Data.CardData cardData in Player.Instance.PlayerDeckData.EquipmentDeckData)
            {
                Card card = CardManager.Instance.BuildCard(cardData, a_from, true);
                deck.Add(card);
            }
        }

        deck = Sort(deck, a_mode, true);

        foreach (Card card in deck)
        {
            CardManager.Instance.DealCard(a_from, a_mode.Container, card);
        }

        (a_mode.Container.Layout as DeckBuilderDeckLayout).Recalculate(a_mode.Container);
    }

    void ModeSelected(DeckBuilderMode a_mode)
    {
        MoveLight(a_mode);
        if(OnModeSeletected != null)
            OnModeSeletected(a_mode);
    }

    /// <summary>
    /// Existing tweens are destroyed first so a quick reselection does not leave two tweens driving
    /// the light. Position and colour then ease over 0.5 seconds.
    /// </summary>
    void MoveLight(DeckBuilderMode a_mode)
    {
        if (m_lightTween != null)
            m_lightTween.destroy();

        if (m_lightColourTween != null)
            m_lightColourTween.destroy();

        GoTweenConfig posConfig = new GoTweenConfig().position(a_mode.LightTransform.position);
        posConfig.easeType = GoEaseType.QuadInOut;

        GoTweenConfig colorConfig = new GoTweenConfig().colorProp("color", a_mode.LightColour);
        colorConfig.easeType = GoEaseType.QuadInOut;

        m_lightTween = Go.to(m_light.transform, 0.5f, posConfig);
        m_lightColourTween = Go.to(m_light, 0.5f, colorConfig);
    }

    /// <summary>
    /// a_card is the card shown in the set browser, and card is the working-set entry with the same
    /// InstanceId. The insertion index comes from sorting the current deck with that entry added.
    /// For example, if it sorts between the first and second of three deck cards, index is 1 and
    /// a_card is dealt into slot 1.
    /// </summary>
    public void AddToDeck(Card a_card)
    {
        Card card = m_cardSet.Cards.FirstOrDefault(c => c.CardData.InstanceId == a_card.CardData.InstanceId);

        // Update the player model with this new card addition.
        Player player = Player.Instance;
        if (typeof(EncounterCard).IsAssignableFrom(a_card.GetType()))
        {
            player.PlayerDeckData.AddEncounterCardData(a_card.CardData);
        }
        else if (typeof(EquipmentCard).IsAssignableFrom(a_card.GetType()))
        {
            player.PlayerDeckData.AddEquipmentCardData(a_card.CardData);
        }

        // Create a new sort based on the currently existing cards with the new card added.
        List<Card> newCards = new List<Card>(m_deckBrowser.Cards);
        newCards.Add(card);
        newCards = Sort(newCards, m_activeMode);

        // The position of the new card should be its position within the current sort.
        int index = newCards.IndexOf(card);

        CardManager.Instance.DealCard(a_card.Container, m_deckBrowser, a_card, index);
        a_card.Selectable.SelectableInMotion = false;
        // During auto-fill the selection is not moved to each added card.
        if (m_state != State.Filling)
        {
            m_deckBrowser.CardBrowserLayout.SetSelectionIndex(index, m_deckBrowser.Cards);
        }

        // Removing the entry from the working set stops the card counting as available and keeps
        // it out of the set browser on the next mode switch.
        m_cardSet.Cards.Remove(card);

        UpdateCounter();
    }

    /// <summary>
    /// Mirror of AddToDeck: the card is dealt back into the set browser at its sorted position,
    /// added back to the working set, and its deck data entry is removed. First throws if no entry
    /// has the card's InstanceId.
    /// </summary>
    public void RemoveFromDeck(Card a_card)
    {
        List<Card> newCards = new List<Card>(m_cardSetBrowser.Cards);
        newCards.Add(a_card);
        newCards = Sort(newCards, m_activeMode);

        int index = newCards.IndexOf(a_card);

        CardManager.Instance.DealCard(a_card.Container, m_cardSetBrowser, a_card, index);
        a_card.Selectable.SelectableInMotion = false;
        if (m_state != State.Filling)
        {
            m_cardSetBrowser.CardBrowserLayout.SetSelectionIndex(index, m_cardSetBrowser.Cards);
        }

        m_cardSet.AddCard(a_card, true);

        if (typeof(EncounterCard).IsAssignableFrom(a_card.GetType()))
        {
            List<Domain.Model.Data.CardData> deckData = Player.Instance.PlayerDeckData.EncounterDeckData;
            Domain.Model.Data.CardData data = deckData.First(c => c.InstanceId == a_card.CardData.InstanceId);
            deckData.Remove(data);
        }
        else if (typeof(EquipmentCard).IsAssignableFrom(a_card.GetType()))
        {
            List<Domain.Model.Data.CardData> deckData = Player.Instance.PlayerDeckData.EquipmentDeckData;
            Domain.Model.Data.CardData data = deckData.First(c => c.InstanceId == a_card.CardData.InstanceId);
            deckData.Remove(data);
        }

        UpdateCounter();
    }

    /// <summary>
    /// If any deck is not ready, a one-button dialogue explains why. Otherwise a confirm dialogue's
    /// OK closes it and moves to Complete.
    /// </summary>
    void Exit()
    {
        MenuManager menuManager = MenuManager.Instance;
        if (!AllDecksReady)
        {
            bool equipmentInsufficient = false;
            bool encounterInsufficient = false;
            bool equipmentOverflow = false;
            bool encounterOverflow = false;
            foreach (DeckBuilderMode mode in m_modes)
            {
                // A mode reported as insufficient is not also checked for overflow.
                if (mode.IsInsufficient)
                {
                    if (mode is EncounterDeckBuilderMode)
                    {
                        encounterInsufficient = true;
                    }
                    else if (mode is EquipmentDeckBuilderMode)
                    {
                        equipmentInsufficient = true;
                    }
                }
                else if(mode.IsOverflowing)
                {
                    if (mode is EncounterDeckBuilderMode)
                    {
                        encounterOverflow = true;
                    }
                    else if (mode is EquipmentDeckBuilderMode)
                    {
                        equipmentOverflow = true;
                    }
                }
            }

            // Insufficient messages take priority over overflow ones, and a both message over a
            // single one. If no mode sets a flag, the body stays empty.
            string body = string.Empty;
            if(equipmentInsufficient && encounterInsufficient)
            {
                body = "DECK_BUILDER_INSUFFICIENT_BOTH_BODY";
            }
            else if(equipmentInsufficient)
            {
                body = "DECK_BUILDER_INSUFFICIENT_EQUIPMENT_BODY";
            }
            else if(encounterInsufficient)
            {
                body = "DECK_BUILDER_INSUFFICIENT_ENCOUNTER_BODY";
            }
            else if(equipmentOverflow && encounterOverflow)
            {
                body = "DECK_BUILDER_TOO_MANY_BOTH_BODY";
            }
            else if(equipmentOverflow)
            {
                body = "DECK_BUILDER_TOO_MANY_EQUIPMENT_BODY";
            }
            else if(encounterOverflow)
            {
                body = "DECK_BUILDER_TOO_MANY_ENCOUNTER_BODY";
            }

            Dialogue dialogue = menuManager.ShowDialogue(menuManager.DefaultOneButtonDialogue);
            dialogue.Setup(body, "MENU_NAV_BACK", null);
        }
        else
        {
            Dialogue dialogue = menuManager.ShowDialogue(menuManager.DefaultTwoButtonDialogue);
            System.Action okAction = () =>
            {
                dialogue.PopSelf();
                SetState(State.Complete);
            };

            dialogue.Setup("DECK_BUILDER_EXIT_CONFIRM", "MENU_NAV_OK", okAction, "MENU_NAV_CANCEL", null);
        }
    }

    /// <summary>
    /// Deals the top card from each browser until empty, then waits for every card to finish moving
    /// before clearing the discard container.
    /// </summary>
    IEnumerator DiscardBrowsers()
    {
        while (m_cardSetBrowser.Cards.Count > 0)
        {
            Card card = m_cardSetBrowser.TopCard;
            CardManager.Instance.DealCard(card.Container, m_cardSetLeftContainer, card);
        }

        while (m_deckBrowser.Cards.Count > 0)
        {
            Card card = m_deckBrowser.TopCard;
            CardManager.Instance.DealCard(card.Container, m_cardSetLeftContainer, card);
        }
        yield return StartCoroutine(m_cardSetLeftContainer.WaitForCardTransitions());
        m_cardSetLeftContainer.Clear();
    }

    /// <summary>
    /// After the browsers, each mode container is emptied the same way and the discard container is
    /// cleared once transitions finish.
    /// </summary>
    IEnumerator DiscardAllCards()
    {
        yield return StartCoroutine(DiscardBrowsers());

        for (int i = 0; i < m_modes.Length; ++i)
        {
            DeckBuilderMode mode = m_modes[i];
            while (mode.Container.Cards.Count > 0)
            {
                Card card = mode.Container.TopCard;
                CardManager.Instance.DealCard(card.Container, m_cardSetLeftContainer, card);
            }
        }
        yield return StartCoroutine(m_cardSetLeftContainer.WaitForCardTransitions());
        m_cardSetLeftContainer.Clear();
    }

    void FillRemainder()
    {
        StartCoroutine(DoFillRemadiner());
    }

    /// <summary>
    /// Adds random available cards, 0.2 seconds apart, until the active mode overflows, becomes
    /// ready, or the set browser runs out. Setting Filling clears the fill button, so a fill cannot
    /// start again while one is running.
    /// </summary>
    IEnumerator DoFillRemadiner()
    {
        SetState(State.Filling);
        UISelectionManager.Instance.BlockSelection();
        while (!m_activeMode.IsOverflowing && !m_activeMode.IsReady(m_cardSet) && m_cardSetBrowser.Cards.Count > 0)
        {
            // The integer overload of Random.Range excludes its maximum, so the index is between 0
            // and Count - 1.
            int randomIndex = Random.Range(0, m_cardSetBrowser.Cards.Count);

            if (randomIndex >= 0)
            {
                AddToDeck(m_cardSetBrowser.Cards[randomIndex]);
                yield return new WaitForSeconds(0.2f);
            }
            else
            {
                break;
            }
        }

        // Selection returns to the deck browser only after every dealt card has arrived.
        yield return StartCoroutine(m_deckBrowser.WaitForCardTransitions());
        UISelectionManager.Instance.UnlockGroup();
        UISelectionManager.Instance.SetSelectableGroup(m_deckBrowser.SelectableGroup, true, false);
        m_deckBrowser.ResetLayout();

        SetState(State.Browse);
    }

    void EnableFillRemainder(bool a_enable)
    {
        MainNavBar navBar = UIManager.Instance.PrimaryNavBar;

        if (a_enable)
        {
            // The fill button is bound only in Browse, which is reached only with an active mode,
            // so DoFillRemadiner has one to read.
            navBar.XButton.Action = FillRemainder;
            UIUtils.SetLabelText(navBar.XButton.Label, "DECK_BUILDER_FILL");
        }
        else
        {
            navBar.XButton.Action = null;
            navBar.XButton.Label.text = string.Empty;
        }
    }

    void EnableInspect(bool a_enable)
    {
        // Reads the selection when the button is pressed and does nothing unless the selected
        // object has a Card.
        System.Action inspectAction = () =>
        {
            UISelectable selectedObject = UISelectionManager.Instance.SelectedObject;
            if (selectedObject != null)
            {
                Card selectedCard = selectedObject.GetComponent<Card>();
                if (selectedCard != null)
                {
                    InspectCard(selectedCard);
                }
            }
        };

        UIManager.Instance.PrimaryNavBar.YButton.Action = a_enable ? inspectAction : null;
        UIUtils.SetLabelText(UIManager.Instance.PrimaryNavBar.YButton.Label, a_enable ? "MENU_NAV_INSPECT" : string.Empty);
    }

    /// <summary>
    /// Title: the current bookmark's title when the browser has more than one bookmark, otherwise
    /// the mode's title, or the default evaluate title when there is no browser. An index of -1 for
    /// next or previous leaves that bumper with no action and an empty label.
    /// </summary>
    public void UpdateBookmarkControls(CardBrowser a_cardBrowser, int a_bookmarkIndex, DeckBuilderMode a_mode)
    {
        string title = Localization.Localize("DECK_BUILDER_EVALUATE_TITLE");

        int next = -1;
        int prev = -1;

        if (a_cardBrowser != null && a_cardBrowser.CurrentBookmarks != null)
        {
            int bookmarkCount = a_cardBrowser.CurrentBookmarks.Count;
            if (bookmarkCount > 1)
            {
                title = a_cardBrowser.CurrentBookmarks[a_bookmarkIndex].LocalisedTitle;
            }
            else if (a_mode != null)
            {
                title = Localization.Localize(a_mode.TitleText);
            }

            next = a_cardBrowser.NextBookmarkIndex;
            prev = a_cardBrowser.PrevBookmarkIndex;

        }

        m_navBar.LBumper.Action = prev >= 0 ? a_cardBrowser.GoToPrevBookmark : (System.Action) null;
        m_navBar.LBumper.Label.text = prev >= 0 ? a_cardBrowser.CurrentBookmarks[prev].LocalisedTitle : string.Empty;


        m_navBar.RBumper.Action = next >= 0 ? a_cardBrowser.GoToNextBookmark : (System.Action)null;
        m_navBar.RBumper.Label.text = next >= 0 ? a_cardBrowser.CurrentBookmarks[next].LocalisedTitle : string.Empty;

        m_navBar.TitleText = title;
    }

    /// <summary>
    /// Normal order: ascending mode card order, then higher difficulty first, then localized title
    /// A to Z. Reversed flips every key: two cards with equal order and difficulties 3 and 1 come
    /// out 3, 1 normally and 1, 3 reversed.
    /// </summary>
    public List<Card> Sort(List<Card> a_cards, DeckBuilderMode a_mode, bool a_reverse = false)
    {
        if (!a_reverse)
        {
            return a_cards.OrderBy(c => a_mode.GetCardOrder(c))
                          .ThenByDescending(c => c.Difficulty)
                          .ThenBy(c => Localization.Localize(c.Title))
                          .ToList();
        }
        else
        {
            return a_cards.OrderByDescending(c => a_mode.GetCardOrder(c))
                .ThenBy(c => c.Difficulty)
                .ThenByDescending(c => Localization.Localize(c.Title))
                          .ToList();
        }
    }

    /// <summary>
    /// Returns false to swallow a mouse click in Inspect, zooming the card and coming back to
    /// Inspect afterward. Otherwise it returns true so the click is handled normally.
    /// </summary>
    public bool CheckCardClick(Card a_card)
    {
        if(UICamera.currentScheme == UICamera.ControlScheme.Mouse)
        {
            if(m_state == State.Inspect)
            {
                Zoom(a_card, State.Inspect);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Toggles inspection. From Browse it enters Inspect: a controller zooms the selected card at
    /// once and returns to Browse, while a mouse waits for a card click through CheckCardClick.
    /// From any other state it goes back to Browse.
    /// </summary>
    void InspectCard(Card a_card)
    {
        if(m_state == State.Browse)
        {
            SetState(State.Inspect);

            // Inspect this card.
            if(UICamera.currentScheme == UICamera.ControlScheme.Controller)
            {
                Zoom(a_card, State.Browse);
            }
        }
        else
        {
            SetState(State.Browse);
        }
    }

    /// <summary>
    /// Markers are hidden while zoomed. When the zoomed card is hidden, it is dealt back into its
    /// old container at LastRemovedIndex, the slot it left, before selection, markers and the
    /// target state are restored.
    /// </summary>
    void Zoom(Card a_card, State a_targetState)
    {
        m_cardSetBrowser.MarkerManager.gameObject.SetActive(false);
        CardContainer fromContainer = a_card.Container;
        System.Action<Card> onHidden = (Card c) =>
        {
            CardManager.Instance.DealCard(c.Container, fromContainer, c, fromContainer.LastRemovedIndex);

            UISelectionManager.Instance.SetSelectableGroup(fromContainer.SelectableGroup, false, false);
            m_cardSetBrowser.MarkerManager.gameObject.SetActive(true);
            m_cardSetBrowser.RepositionMarkers();
            SetState(a_targetState);
        };
        // Zoom enables neither button, so fill and inspect cannot be used while a card is
        // enlarged.
        SetState(State.Zoom);
        DeckManager.Instance.ZoomContainer.ZoomCard(a_card, a_card.Container, null, onHidden);
    }

    /// <summary>
    /// Shows the deck size as count/limit after the deck title, coloured with the full colour when
    /// the mode is ready and the empty colour otherwise. For example, 12 of 20 in a mode that is
    /// not ready shows "12/20" in the empty colour. With no active mode the title is cleared.
    /// </summary>
    void UpdateCounter()
    {
        string title = string.Empty;
        if(m_activeMode != null)
        {
            // NGUI reads a bracketed colour code in label text as a colour change for the text
            // after it.
            string htmlColor = "[" + NGUIText.EncodeColor(m_activeMode.IsReady(m_cardSet) ? m_counterFullColour : m_counterEmptyColour) + "]";
            title = Localization.Localize("DECK_BUILDER_DECK_BROWSER_TITLE") + " " + htmlColor + m_activeMode.CardCount + "/" + m_activeMode.CardLimit;
        }
        UIManager.Instance.PrimaryNavBar.TitleText = title;
    }

    /// <summary>
    /// Pushes the evaluate menu and blocks selection in MenuTransition until
    /// OnEvaluateTransitionComplete hands selection to the evaluation panel.
    /// </summary>
    public void Evaluate()
    {
        MenuManager menuManager = MenuManager.Instance;
        menuManager.DeckbBuilderEvaluateMenu.OnTransitionsComplete += OnEvaluateTransitionComplete;
        menuManager.Push(menuManager.DeckbBuilderEvaluateMenu, false);

        CardCamera.Instance.Add(CardCamera.Instance.DeckBuilderSecondaryCamera);

        UISelectionManager.Instance.UnlockGroup();
        UISelectionManager.Instance.BlockSelection();

        SetState(State.MenuTransition);
    }

    void OnEvaluateTransitionComplete(Menu a_menu, bool a_isShowing)
    {
        if (a_isShowing)
        {
            SetState(State.Evaluate);
            UISelectionManager.Instance.UnlockGroup();
            UISelectionManager.Instance.SetSelectableGroup(m_evaluatePanel.SelectableGroup, true, true);
        }

        MenuManager.Instance.DeckbBuilderEvaluateMenu.OnTransitionsComplete -= OnEvaluateTransitionComplete;
    }

    /// <summary>
    /// Pops back to the mode menu and removes the secondary camera that Evaluate added. Selection
    /// stays blocked until the mode menu is showing.
    /// </summary>
    public void EvaluateBack()
    {
        MenuManager menuManager = MenuManager.Instance;
        menuManager.DeckBuilderSelectModeMenu.OnTransitionsComplete += OnEvaluateBackTransitionComplete;
        menuManager.PopTo(menuManager.DeckBuilderSelectModeMenu);

        CardCamera.Instance.Remove(CardCamera.Instance.DeckBuilderSecondaryCamera);

        UISelectionManager.Instance.UnlockGroup();
        UISelectionManager.Instance.BlockSelection();
        SetState(State.MenuTransition);
    }

    void OnEvaluateBackTransitionComplete(Menu a_menu, bool a_isShowing)
    {
        if (a_isShowing)
        {
            SetState(State.SelectMode);
            UISelectionManager.Instance.UnlockGroup();
            UISelectionManager.Instance.SetSelectableGroup(m_modeSelectableGroup, true, true);
        }

        MenuManager.Instance.DeckBuilderSelectModeMenu.OnTransitionsComplete -= OnEvaluateBackTransitionComplete;
    }

}
