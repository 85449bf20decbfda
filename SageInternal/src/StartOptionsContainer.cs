/*
 * Runs the start-options card area as a small state machine over State. AddCard chooses click and
 * cancel handlers by card kind and enters TransitionIn. When the card lands during TransitionIn,
 * OnCardAdded moves on to Ready, CourtCard or Upgrades. SetState shows or hides the three info
 * panels, tweens the container to a marker transform and fades the shadow. Empty deals the card
 * out to another container once the panel transitions finish. The Y button switches between
 * CourtCard and Lore through ToggleState, which reads m_state.
 */
using System.Collections;
using UnityEngine;

public class StartOptionsContainer : CardContainer
{
    #region Enums
    /// <summary>
    /// TransitionIn marks a card still in flight; OnCardAdded advances the state only while it
    /// holds.
    /// </summary>
    public enum State { CourtCard, Lore, Upgrades, Ready, Empty, AlteringDeck, TransitionIn }
    #endregion

    #region Editor Fields
    /// <summary>
    /// Markers whose local position and rotation MoveContainerTo copies: left for the court card
    /// and upgrades, right for lore, and the alterations marker for deck altering.
    /// </summary>
    [SerializeField]
    private Transform m_leftPosition;
    [SerializeField]
    private Transform m_rightPosition;
    [SerializeField]
    private Transform m_alterationsPosition;

    [SerializeField]
    private CourtCardInfoPanel m_courtCardPanel;
    [SerializeField]
    private CourtCardInfoPanel m_lorePanel;
    [SerializeField]
    private UpgradeCardInfoPanel m_upgradePanel;

    /// <summary>
    /// Length in seconds of each container move tween.
    /// </summary>
    [SerializeField]
    private float m_moveDuration = 0.5f;
    [SerializeField]
    private UISprite m_shadow;
    #endregion

    #region Member Variables
    /// <summary>
    /// Last state that SetState finished entering. For AlteringDeck it is set only after the option
    /// transitions end.
    /// </summary>
    private State m_state;

    /// <summary>
    /// Running tweens are kept so a new move can destroy the old one and a new fade can complete
    /// the old one first.
    /// </summary>
    private GoTween m_containerTween, m_shadowTween;
    #endregion

    #region Unity Functions
    protected override void Start()
    {
        base.Start();

        // All three panels and the shadow start hidden, so nothing shows until a card arrives.
        m_courtCardPanel.Hide(true);
        m_lorePanel.Hide(true);
        m_upgradePanel.Hide(true);

        m_shadow.alpha = 0;
    }
    #endregion

    #region Public Functions
    public override void AddCard(Card a_card, int a_index, string a_flightPath)
    {
        base.AddCard(a_card, a_index, a_flightPath);

        // The current court card gets both handlers: click goes to Ready, and cancel empties the
        // card back with reselection. Upgrade cards outside the cabinet state can only be clicked,
        // which empties the card back without reselection. Any other card can only be cancelled.
        if (a_card.CardData.Id == CourtCardManager.Instance.CurrentCourtCard.CardData.Id)
        {
            CardClickAction = OnCurrentCourtCardClicked;
            CardCancelAction = OnCardCancelled;
        }
        else if (typeof(UpgradeCard).IsAssignableFrom(a_card.GetType()) && !(Game.Instance.ActiveGameState is GameState_Cabinet))
        {
            CardClickAction = OnNewUpgradeCardClicked;
            CardCancelAction = null;
        }
        else
        {
            CardClickAction = null;
            CardCancelAction = OnCardCancelled;
        }

        // The state always becomes TransitionIn here. OnCardAdded picks the real state once the
        // card has arrived.
        StartCoroutine(SetState(State.TransitionIn));
    }

    protected override void OnCardAdded(Card a_card)
    {
        base.OnCardAdded(a_card);

        if (m_state == State.TransitionIn)
        {
            // The card marked as ResumeCard goes straight to Ready, and the mark is cleared so it
            // takes effect only once.
            if (a_card == UIManager.Instance.StartOptions.ResumeCard)
            {
                StartCoroutine(SetState(State.Ready));
                UIManager.Instance.StartOptions.ResumeCard = null;
            }
            else if (typeof(SpecialEncounterCard).IsAssignableFrom(a_card.GetType()))
            {
                StartCoroutine(SetState(State.CourtCard));
            }
            else if (typeof(UpgradeCard).IsAssignableFrom(a_card.GetType()))
            {
                StartCoroutine(SetState(State.Upgrades));
            }
        }
    }

    private void OnCurrentCourtCardClicked(Card a_card)
    {
        StartCoroutine(SetState(State.Ready));
    }

    private void OnNewUpgradeCardClicked(Card a_card)
    {
        // LastContainer is where the card came from, so emptying sends the card back there.
        StartCoroutine(Empty(a_card.LastContainer.Container, false));
    }

    private void OnCardCancelled(Card a_card)
    {
        StartCoroutine(Empty(a_card.LastContainer.Container, true));
    }

    public IEnumerator SetState(State a_state)
    {
        // The Y button is cleared first, and only CourtCard and Lore give it ToggleState again, so
        // in every other state it does nothing.
        UIManager.Instance.PrimaryNavBar.YButton.Action = null;

        switch (a_state)
        {
            case State.CourtCard:
                m_courtCardPanel.Show(TopCard, m_lorePanel.Duration);
                m_lorePanel.Hide(false);
                m_upgradePanel.Hide(false);
                MoveContainerTo(m_leftPosition);
                UIUtils.SetLabelText(UIManager.Instance.PrimaryNavBar.YButton.Label, "COURT_CARD_LORE");
                UIManager.Instance.PrimaryNavBar.YButton.Action = ToggleState;
                UIManager.Instance.StartOptions.HideOptions();
                break;

            case State.Lore:
                m_lorePanel.Show(TopCard, m_courtCardPanel.Duration);
                m_courtCardPanel.Hide(false);
                m_upgradePanel.Hide(false);
                MoveContainerTo(m_rightPosition);
                UIUtils.SetLabelText(UIManager.Instance.PrimaryNavBar.YButton.Label, "COURT_CARD_UPGRADES");
                UIManager.Instance.PrimaryNavBar.YButton.Action = ToggleState;
                UIManager.Instance.StartOptions.HideOptions();
                break;

            case State.Upgrades:
                m_upgradePanel.Show(TopCard);
                m_lorePanel.Hide(false);
                m_courtCardPanel.Hide(false);
                MoveContainerTo(m_leftPosition);
                UIManager.Instance.StartOptions.HideOptions();
                break;

            case State.Ready:
                m_lorePanel.Hide(false);
                m_courtCardPanel.Hide(false);
                m_upgradePanel.Hide(false);
                // A null target sends the container to the local origin with a 180-degree rotation
                // about Z.
                MoveContainerTo(null);
                UIManager.Instance.StartOptions.ShowOptions(TopCard);
                FadeShadow(1);
                break;

            case State.Empty:
                m_lorePanel.Hide(false);
                m_courtCardPanel.Hide(false);
                m_upgradePanel.Hide(false);
                UIManager.Instance.StartOptions.HideOptions();
                FadeShadow(0);
                break;

            // AlteringDeck waits for the option buttons to finish hiding before moving. Every
            // other case finishes without waiting.
            case State.AlteringDeck:
                UIManager.Instance.StartOptions.HideOptions();
                yield return StartCoroutine(UIManager.Instance.StartOptions.WaitForTransitions());
                MoveContainerTo(m_alterationsPosition);
                FadeShadow(0);
                break;
        }

        // This is stored after the switch, so while AlteringDeck waits, ToggleState still sees the
        // previous state.
        m_state = a_state;
    }

    public IEnumerator Empty(CardContainer a_emptyTo, bool a_select)
    {
        UIManager.Instance.PrimaryNavBar.YButton.Action = null;

        // SetState(Empty) runs as its own coroutine. This one waits for the options, court-card
        // and lore transitions before dealing, so the card leaves only after those have closed.
        StartCoroutine(SetState(State.Empty));

        yield return StartCoroutine(UIManager.Instance.StartOptions.WaitForTransitions());
        yield return StartCoroutine(m_courtCardPanel.WaitForTransition());
        yield return StartCoroutine(m_lorePanel.WaitForTransition());

		CardManager.Instance.DealCard(this, a_emptyTo);

		// The target's flight duration and path are saved and overridden only for the starting
		// deck (1.25 seconds on a slide path). RepositionCards uses them, and they are then
		// restored so later cards fly as before.
		float flightTime = a_emptyTo.AddCardDuration;
		string flightPath = a_emptyTo.CardPositionFlightPath;

		if (a_emptyTo == DeckManager.Instance.StartingDeck)
		{
			a_emptyTo.AddCardDuration = 1.25f;
			a_emptyTo.CardPositionFlightPath = "world_monster_slide";
		}

        a_emptyTo.RepositionCards();
		
		a_emptyTo.AddCardDuration = flightTime;
		a_emptyTo.CardPositionFlightPath = flightPath;

        // After a cancel, selection moves to the receiving container's group. Otherwise the UI
        // camera's selection is cleared.
        if (a_select)
        {
            UISelectionManager.Instance.UnlockGroup();
            UISelectionManager.Instance.SetSelectableGroup(a_emptyTo.Selectable.Group, true, true);
        }
        else
        {
            UISelectionManager.Instance.SetUICameraSelectedObject(null);
        }
    }
    #endregion

    #region Private Functions
    private void MoveContainerTo(Transform a_targetTransform)
    {
        // Destroying the running tween stops it part way, so the new tween starts from wherever
        // the container is now.
        if (m_containerTween != null)
            m_containerTween.destroy();

        Vector3 localPos = a_targetTransform != null ? a_targetTransform.localPosition : Vector3.zero;
        Vector3 localRot = a_targetTransform != null ? a_targetTransform.localEulerAngles : Vector3.forward * 180;

		m_containerTween = Go.to(transform, m_moveDuration, new GoTweenConfig().localPosition(localPos).localRotation(localRot).setEaseType(GoEaseType.QuintInOut));
    }

    private void FadeShadow(float a_alpha)
    {
        // Completing the old fade, rather than destroying it, snaps alpha to its end value before
        // the new 0.25-second fade starts.
        if (m_shadowTween != null)
            m_shadowTween.complete();

        m_shadowTween = Go.to(m_shadow, 0.25f, new GoTweenConfig().floatProp("alpha", a_alpha).setEaseType(GoEaseType.QuintInOut));
    }

    /// <summary>
    /// Only CourtCard and Lore swap with each other; in any other state this does nothing.
    /// </summary>
    private void ToggleState()
    {
        switch (m_state)
        {
            case State.CourtCard:
                StartCoroutine(SetState(State.Lore));
                break;

            case State.Lore:
                StartCoroutine(SetState(State.CourtCard));
                break;
        }
    }
    #endregion
}
