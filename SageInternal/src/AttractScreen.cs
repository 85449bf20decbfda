/*
 * Runs the attract screen. When its Menu starts showing, it makes the button selectable,
 * auto-shows the element transitions and moves the nav bar 1000 units down. A click deals the
 * attract cards into the starting deck while the elements hide, puts the nav bar back, removes the
 * attract camera and opens the input screen. Continuing from there has two outcomes. If the dealer
 * deck has cards, its top card is zoomed with an introduction label, and continuing again deals
 * that card away and enters the map state. If the dealer deck is empty, the cabinet state is
 * entered instead.
 */
using System.Collections;
using UnityEngine;

public class AttractScreen : MonoBehaviour
{
    [SerializeField]
    private Transition m_topPanelTransition;
    [SerializeField]
    private Transition m_bottomPanelTransition;
    [SerializeField]
    private NavBar m_navBar;
    [SerializeField]
    private Transition[] m_elementTransitions;
    [SerializeField]
    private UILabel m_buttonLabel;
    [SerializeField]
    private UISelectableItem m_selectable;

    [SerializeField]
    private UILabel m_courtCardIntroduction;

    public UISelectableItem Selectable
    {
        get { return m_selectable; }
    }

    private UISelectableGroup SelectableGroup
    {
        get { return GetComponent<UISelectableGroup>(); }
    }

    private Menu Menu
    {
        get { return transform.GetParent<Menu>(); }
    }

    public void Awake()
    {
        // Clicks go through OnClick, which starts the DoOnClick coroutine.
        m_selectable.ClickAction = s => OnClick();

        m_courtCardIntroduction.enabled = false;

        // Subscribes to the parent Menu's transition event, and nothing here unsubscribes.
        Menu.OnTransitionStart += OnTransitionStart;
    }

    /// <summary>
    /// Only the showing case acts; hiding transitions are ignored.
    /// </summary>
    public void OnTransitionStart( Menu a_menu, bool a_showing )
    {
        if( a_showing )
        {
            m_selectable.IsSelectable = true;
            UISelectionManager.Instance.SetSelectableGroup( SelectableGroup, true, true );

            foreach( Transition elementTransition in m_elementTransitions )
            {
                elementTransition.SetAutoShow();
            }

            // Moved down 1000 units here and back up by the same amount in DoOnClick, so the
            // offsets cancel only when each showing is followed by one click.
            Vector3 pos = m_navBar.transform.localPosition;
            pos.y -= 1000.0f;
            m_navBar.transform.localPosition = pos;
        }
    }

    private void OnClick()
    {
        StartCoroutine( DoOnClick() );
    }

    private void OnContinue()
    {
        StartCoroutine( DoOnContinue() );
    }

    private IEnumerator DoOnClick()
    {
        // Turned off first so a second click can't start another deal while this one runs;
        // OnTransitionStart turns it back on.
        m_selectable.IsSelectable = false;

        UISelectionManager.Instance.SetUICameraSelectedObject( null );
        UISelectionManager.Instance.UnlockGroup();

        AttractContainer attractContainer = DeckManager.Instance.AttractContainer;
        CardContainer startingDeck = DeckManager.Instance.StartingDeck;
        attractContainer.CachedCardCount = attractContainer.Cards.Count;

        AttractContainerLayout attractLayout = attractContainer.Layout;

        // Flight time is zeroed so the surplus cards past CardLimit reach the starting deck at
        // once, then restored before the animated deal.
        float startingDeckFlightTime = startingDeck.AddCardDuration;
        startingDeck.AddCardDuration = 0.0f;

        // Always deals the card at index CardLimit, so the loop ends only because each deal takes
        // a card out of the attract container. With 7 cards and a limit of 5, the card at index 5
        // is dealt twice, leaving 5.
        while( attractContainer.Cards.Count > attractLayout.CardLimit )
        {
            CardManager.Instance.DealCard( 
                attractContainer, 
                startingDeck, 
                attractContainer.Cards[ attractLayout.CardLimit ] );
        }

        startingDeck.AddCardDuration = startingDeckFlightTime;

        Coroutine dealCoroutine = StartCoroutine( 
            CardManager.Instance.DealCards( 
                attractContainer, 
                startingDeck, 
                false ) );

        foreach( Transition elementTransition in m_elementTransitions )
        {
            elementTransition.SetAutoHide();
        }

        Dealer.Instance.PlayAnimation( Dealer.Animation.CardsToTable );

        // The deal, the element hiding and the dealer animation run together. The later steps
        // start after at least 0.4 s and only once the deal coroutine has finished.
        yield return new WaitForSeconds( 0.4f );

        yield return dealCoroutine;

        DeckManager.Instance.AttractContainer.CachedCardCount = 0;

		m_topPanelTransition.SetAutoHide();
		m_bottomPanelTransition.SetAutoHide();

		m_topPanelTransition.AutoShow = true;
		m_bottomPanelTransition.AutoShow = true;
        
        // Undoes the 1000-unit drop made in OnTransitionStart.
        Vector3 pos = m_navBar.transform.localPosition;
        pos.y += 1000.0f;
        m_navBar.transform.localPosition = pos;

        yield return new WaitForSeconds( 0.25f );

        CardCamera.Instance.Remove( CardCamera.Instance.AttractCamera );

        // Polls each frame after the attract camera is removed, so the input screen appears only
        // once the camera blend has ended.
        while( CardCamera.Instance.IsActiveCameraBlending )
        {
            yield return null;
        }

        UIManager.Instance.InputScreen.Show( OnContinue );
    }

    private IEnumerator DoOnContinue()
    {
        yield return null;

        DeckManager deckManager = DeckManager.Instance;
        // An empty dealer deck leaves no card to introduce, so the cabinet state is entered
        // directly.
        bool showCabinet = deckManager.DealerDeck.Cards.Count == 0;
        if( !showCabinet )
        {
            Dealer.Instance.PlayAnimation( Dealer.Animation.RevealCourtCard );

            yield return new WaitForSeconds( 0.5f );

            Card card = deckManager.DealerDeck.TopCard;
            // The zoom's continue callback is OnDealerCardContinue, which hides the introduction
            // label enabled just below.
            deckManager.ZoomContainer.ZoomCard( 
                card, 
                card.Container, 
                OnDealerCardContinue, 
                null );

            m_courtCardIntroduction.enabled = true;
        }
        else
        {
            Game.Instance.SetActiveGameState<GameState_Cabinet>();
        }
    }

    private void OnDealerCardContinue( Card a_card )
    {
        StartCoroutine( DoOnDealerCardContinue( a_card ) );
    }

    private IEnumerator DoOnDealerCardContinue( Card a_card )
    {
        m_courtCardIntroduction.enabled = false;

        UISelectionManager.Instance.SetUICameraSelectedObject( null );

        // Deals the zoomed card from whatever container holds it into the starting deck, then
        // waits for its motion to end before switching to the map state.
        CardManager.Instance.DealCard( a_card.Container, DeckManager.Instance.StartingDeck, a_card );

        yield return StartCoroutine( a_card.MotionController.WaitForAnimation() );

        Game.Instance.SetActiveGameState<GameState_Map>();
    }
}
