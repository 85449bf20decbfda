using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Visualizes the state of an Encounter and allows the player to interact with EncounterEvents
/// and their associated Choices to progress the Encounter.
/// </summary>
public class UIEncounterEventPanel : MonoBehaviour
{
    /// <summary>
    /// Invoked when the Encounter's EncounterEvents have been completed
    /// </summary>
    public delegate void OnEndEncounterHandler();

    /// <summary>
    /// Invoked when the chance Cards have been created
    /// </summary>
    public delegate void OnChanceCardsHandler();

    /// <summary>
    /// Invoked when a chance Card is chosen
    /// </summary>
    /// <param name="a_card">The chosen chance Card</param>
    /// <returns>True if the card's reveal is to be cancelled</returns>
    public delegate bool OnChanceCardHandler(ChanceCard a_card);

    /// <summary>
    /// Invoked after a chance Card has been chosen and revealed
    /// </summary>
    /// <param name="a_card">The chosen chance Card</param>
    /// <returns>Coroutine to run before the card's choice is applied</returns>
    public delegate IEnumerator OnChanceCardChosenHandler(ChanceCard a_card);

    [SerializeField]
    private UILabel m_encounterEventText = null;
    [SerializeField]
    private UILabel m_instructionsText = null;

    [SerializeField]
    private UIChoiceButton m_choiceButtonPrefab = null;
    [SerializeField]
    private UIChoiceButton m_defaultChoiceButton = null;

    [SerializeField]
    private Transform m_choicesTransform = null;
    [SerializeField]
    private Transform m_selectedChoiceTransform = null;

    [SerializeField]
    private Vector3 m_choicesSpacing = Vector3.zero;

    [SerializeField]
    private UIChoiceButton m_continueButton = null;

    [SerializeField]
    private UIChanceDisplay m_chanceDisplay = null;

    [SerializeField]
    private EffectSet m_effectSet = null;
    [SerializeField]
    private Model m_model = null;

    private Encounter m_encounter = null;
    private string m_lastEncounterId = null;
    private EncounterEvent m_encounterEvent = null;

    private List<UIChoiceButton> m_choiceButtons = new List<UIChoiceButton>();
    private UISelectableGroup m_selectableGroup = null;
    private TweenPosition m_tweenPosition = null;

    private OnEndEncounterHandler m_onEndEncounter = null;
    private OnChanceCardsHandler m_onChanceCardsCreated = null;
    private OnChanceCardHandler m_onChanceCardGuardianAngel = null;
    private OnChanceCardHandler m_onChanceCardCursedLuck = null;
    private List<OnChanceCardChosenHandler> m_onChanceCardChosen = new List<OnChanceCardChosenHandler>();

    private int m_chanceCardIndex = 0;
    private bool m_chanceCardGuardianAngel = false;
    private bool m_chanceCardCursedLuck = false;

    private bool m_isShowing = false;

    private int m_defaultFontSize = 0;

    /// <summary>
    /// Gets or sets the OnEndEncounterHandler associated with this panel.
    /// </summary>
    public OnEndEncounterHandler OnEndEncounter
    {
        get { return m_onEndEncounter; }
        set { m_onEndEncounter = value; }
    }

    /// <summary>
    /// Gets or sets the OnChanceCardsHandler associated with this panel.
    /// </summary>
    public OnChanceCardsHandler OnChanceCardsCreated
    {
        get { return m_onChanceCardsCreated; }
        set { m_onChanceCardsCreated = value; }
    }

    /// <summary>
    /// Gets or sets the OnChanceCardHandler for guardian angel cards
    /// </summary>
    public OnChanceCardHandler OnChanceCardGuardianAngel
    {
        get { return m_onChanceCardGuardianAngel; }
        set { m_onChanceCardGuardianAngel = value; }
    }

    /// <summary>
    /// Gets or sets the OnChanceCardHandler for cursed luck cards
    /// </summary>
    public OnChanceCardHandler OnChanceCardCursedLuck
    {
        get { return m_onChanceCardCursedLuck; }
        set { m_onChanceCardCursedLuck = value; }
    }

    /// <summary>
    /// Gets or sets the OnChanceCardChosenHandler associated with this panel
    /// </summary>
    public List<OnChanceCardChosenHandler> OnChanceCardChosen
    {
        get { return m_onChanceCardChosen; }
        set { m_onChanceCardChosen = value; }
    }

    /// <summary>
    /// Sets the Encounter that this panel visualizes
    /// </summary>
    private Encounter Encounter
    {
        set
        {
            m_encounter = value;
            // Remembered separately so CheckNextEvent can tell a newly drawn encounter card from
            // the one already being played.
            m_lastEncounterId = m_encounter.Id;
        }
    }

    /// <summary>
    /// Gets or sets the EncounterEvent that this panel visualizes
    /// </summary>
    public EncounterEvent EncounterEvent
    {
        get { return m_encounterEvent; }
        set
        {
            // Reset runs before the new event is stored, so buttons built for the previous event
            // are destroyed and both luck abilities can be used again.
            Reset();

            m_encounterEvent = value;

            if (m_encounterEvent != null)
            {
                // Handler is detached in OnEncounterEventComplete and, when asked, in DoHide;
                // setting a new event here without one of those leaves the old subscription in
                // place.
                m_encounterEvent.OnComplete += OnEncounterEventComplete;

                // Fonts return to the size captured in Awake because TransitionChoice may have
                // shrunk both labels to match.
                m_encounterEventText.fontSize = m_defaultFontSize;
                m_instructionsText.fontSize = m_defaultFontSize;
                UIUtils.SetLabelText(m_encounterEventText, value.Text);
                m_instructionsText.text = string.Empty;

                // An automatic event takes the first choice whose conditions all pass, with no
                // buttons shown; if none pass, nothing is processed and no continue is triggered
                // here.
                if (m_encounterEvent.Automatic)
                {
                    int choiceIndex = 0;
                    for (; choiceIndex < m_encounterEvent.Choices.Count; choiceIndex++)
                    {
                        Choice choice = m_encounterEvent.Choices[choiceIndex];

                        bool enabled = true;
                        foreach (ChoiceCondition condition in choice.Conditions)
                        {
                            if (!condition.CheckCondition())
                            {
                                enabled = false;
                                break;
                            }
                        }

                        if (enabled)
                        {
                            ProcessChoice(choice);
                            break;
                        }
                    }
                }
                else if (m_encounterEvent.Choices.Count == 1)
                {
                    // A single choice uses the fixed default button instead of spawning a prefab,
                    // and GetSelection prefers it.
                    m_defaultChoiceButton.Choice = m_encounterEvent.Choices[0];
                }
                else // Choice
                {
                    m_effectSet.Trigger("choice", m_model);

                    for (int choiceIndex = 0; choiceIndex < m_encounterEvent.Choices.Count; choiceIndex++)
                    {
                        Choice choice = m_encounterEvent.Choices[choiceIndex];

                        bool hide = false;
                        foreach (ChoiceCondition condition in choice.Conditions)
                        {
                            // A failed condition only removes the choice when it is also marked
                            // Hide; other failed choices still get a button.
                            if (!condition.CheckCondition() && condition.Hide)
                            {
                                hide = true;
                                break;
                            }
                        }

                        if (!hide)
                        {
                            // Index counts only visible buttons, so with three choices and the
                            // second hidden the third gets index 1 and sits one spacing step down.
                            int index = m_choiceButtons.Count;
                            choice.Index = index;

                            UIChoiceButton choiceButton = Instantiate(m_choiceButtonPrefab) as UIChoiceButton;
                            choiceButton.transform.parent = m_choicesTransform;
                            choiceButton.transform.localPosition = m_choicesSpacing * index;
                            choiceButton.transform.localRotation = Quaternion.identity;
                            choiceButton.transform.localScale = Vector3.one;

                            choiceButton.Choice = choice;
                            choiceButton.OnClickEvent += OnChoicePressed;
                            choiceButton.Selectable.Group = m_selectableGroup;

                            // Links each button to the one above for up and down navigation,
                            // giving a vertical chain in list order.
                            if (index > 0)
                            {
                                choiceButton.Selectable.selectOnUp = m_choiceButtons[index - 1].Selectable;
                                m_choiceButtons[index - 1].Selectable.selectOnDown = choiceButton.Selectable;
                            }

                            m_choiceButtons.Add(choiceButton);
                        }
                    }
                }

                // Leaves selection alone when the continue button is already selected, so the
                // player is not pulled off it mid-step.
                if (UISelectionManager.Instance.SelectedObject != m_continueButton.Selectable)
                {
                    if (UISelectionManager.Instance.SelectableGroup != m_selectableGroup)
                    {
                        UISelectionManager.Instance.SetSelectableGroup(m_selectableGroup, true, true);
                    }

                    UISelectionManager.Instance.SetUICameraSelectedObject(GetSelection());
                }
            }
        }
    }

    /// <summary>
    /// Initialize references
    /// </summary>
    void Awake()
    {
        m_tweenPosition = GetComponent<TweenPosition>();
        m_selectableGroup = GetComponent<UISelectableGroup>();

        // Continue button is driven through its selectable's click action rather than a button
        // event.
        m_continueButton.Selectable.ClickAction = (UISelectable s) => { Continue(); };
        m_defaultChoiceButton.OnClickEvent += OnChoicePressed;

        // Taken from the event text label only; the instructions label is reset to this same size.
        m_defaultFontSize = m_encounterEventText.fontSize;

        m_model.Init();
        m_effectSet.Init();
    }

    /// <summary>
    /// Show this panel
    /// </summary>
    public void Show()
    {
        if (!m_isShowing)
        {
            m_isShowing = true;
            m_tweenPosition.Play(true);

            UISelectionManager.Instance.SetSelectableGroup(m_selectableGroup, true, true);

            if (m_encounterEvent == null)
            {
                // No event yet means a fresh encounter: bind the global encounter and advance it
                // to its first event.
                Encounter = global::Encounter.Instance;
                m_encounter.SetNextEvent();
                EncounterEvent = m_encounter.EncounterEvent;
            }
            else if (m_encounterEvent.Complete)
            {
                // Event finished while the panel was hidden, so the completion step is replayed
                // now.
                OnEncounterEventComplete(m_encounterEvent);
            }
        }
    }

    /// <summary>
    /// Hide this panel
    /// </summary>
    /// <param name="a_selectMap">If true, the map will return to its idle state</param>
    /// <param name="detachEvent">If true, stop listening for encounter event completion</param>
    public void Hide(bool a_selectMap, bool detachEvent)
    {
        // Selection state is released even if the panel was already hidden; only the coroutine is
        // skipped in that case.
        UISelectionManager.Instance.UnlockGroup();

        m_tweenPosition.Play(false);

        m_selectableGroup.ClearHistory();

        if (m_isShowing)
        {
            StartCoroutine(DoHide(a_selectMap, detachEvent));
        }

        m_isShowing = false;
    }

    /// <summary>
    /// Hides this panel after Card transitions are done. Detaches any events when specified.
    /// </summary>
    /// <param name="a_selectMap">If true, select the map when done</param>
    /// <param name="a_detachEvent">If true, detach any events from this encounter</param>
    private IEnumerator DoHide(bool a_selectMap, bool a_detachEvent)
    {
        if (m_encounterEvent != null && a_detachEvent)
        {
            m_encounterEvent.OnComplete -= OnEncounterEventComplete;
        }

        // Waits on every map slot in turn so the map is not refocused while cards are still
        // moving.
        foreach (MapLayoutSlot slot in Map.Instance.MapLayout.Slots)
        {
            yield return StartCoroutine(slot.WaitForCardTransitions());
        }

        if (a_selectMap)
        {
            Map.Instance.UpdateSlots();
            yield return StartCoroutine(Map.Instance.Focus());
        }
    }

    /// <summary>
    /// Continues encounter episode
    /// </summary>
    public void Continue()
    {
        StartCoroutine(DoContinue());
    }

    /// <summary>
    /// Progresses through encounter logic
    /// </summary>
    private IEnumerator DoContinue()
    {
        UISelectionManager.Instance.SetUICameraSelectedObject(null);

        // Read before the null check on the next line, so m_encounterEvent must not be null when
        // Continue is called.
        bool wasComplete = m_encounterEvent.Complete;
        bool applyingResults = (m_encounterEvent != null) && !m_encounterEvent.Complete && m_encounterEvent.ApplyNextResult();

        // The first press after completion advances the encounter; while results remain to be
        // applied each press applies one and stops there.
        if (wasComplete && !applyingResults)
        {
            IEnumerator continuing = m_encounter.Continue();
            while (continuing.MoveNext())
            {
                yield return continuing.Current;
            }

            if ((m_encounter != null) && (m_encounterEvent != null))
            {
                // queued event results need to be applied before we can resolve the event
                while (m_encounterEvent.QueuedEventResults.Count > 0)
                {
                    yield return null;
                }

                IEnumerator resolveEvent = m_encounter.ResolveEvent(m_encounterEvent);
                while (resolveEvent.MoveNext())
                {
                    yield return resolveEvent.Current;
                }
            }

            CheckNextEvent();
        }
    }

    /// <summary>
    /// Progresses Encouter to next EncounterEvent if available
    /// </summary>
    /// <returns>If next EncounterEvent is available</returns>
    private bool CheckNextEvent()
    {
        UISelectionManager.Instance.SetUICameraSelectedObject(null);

        EncounterContainer container = DeckManager.Instance.EncounterContainer;
        EncounterEvent encounterEvent = null;

        m_encounter.SetNextEvent();
        encounterEvent = m_encounter.EncounterEvent;

        // When the current encounter has no more events but the draw container's top card holds a
        // different encounter, that encounter is started in place of ending the episode.
        if (encounterEvent == null
        &&  container.TopEncounterCard != null
        &&  container.TopEncounterCard.EncounterPrefab.Id != m_lastEncounterId)
        {
            // Replace drawstack cards with active EncounterCard
            foreach (Card card in container.Cards)
            {
                // Every other encounter card in the container is completed without an encounter,
                // leaving only the top card active.
                if (typeof(EncounterCard).IsAssignableFrom(card.GetType()) && card != container.TopEncounterCard)
                {
                    EncounterCard encounterCard = card as EncounterCard;
                    encounterCard.OnEncounterCompleted(null);
                }
            }

            container.TopEncounterCard.Activate();

            Encounter = global::Encounter.Instance;
            m_encounter.SetNextEvent();
            encounterEvent = m_encounter.EncounterEvent;
        }

        // A dead player ends the episode even if another event is available.
        if ((encounterEvent != null) &&
            (Player.Instance.Health > 0.0f))
        {
            EncounterEvent = encounterEvent;
            return true;
        }
        else // Episode complete
        {
            m_encounter.Card.OnEncounterCompleted(m_encounter);

            StartCoroutine(Cleanup());
            return false;
        }
    }

    /// <summary>
    /// Finish encounter episode
    /// </summary>
    private IEnumerator Cleanup()
    {
        Hide(true, true);
        // A combat encounter only plays this object's audio; chance cards are discarded and the
        // map cleaned up only for the other kind.
        if (m_encounter && m_encounter.CombatEncounterData != null)
        {
            audio.Play();
        }
        else
        {
            DeckManager.Instance.ChanceContainer.DiscardAll();
            yield return StartCoroutine(Map.Instance.CleanupEncounter());
        }

        // Cleared so the next encounter card is never mistaken for the one just finished.
        m_lastEncounterId = null;
        if (OnEndEncounter != null)
        {
            OnEndEncounter();
        }

        // Player Dead
        if (Player.Instance.Health <= 0.0f)
        {
            Game.Instance.SetActiveGameState<GameState_Post>();
        }
    }

    /// <summary>
    /// Reset panel state
    /// </summary>
    private void Reset()
    {
        // Walks backwards while destroying; the list itself is cleared once afterwards.
        for (int choiceIndex = m_choiceButtons.Count - 1; choiceIndex >= 0; choiceIndex--)
        {
            m_choiceButtons[choiceIndex].OnClickEvent -= OnChoicePressed;
            Destroy(m_choiceButtons[choiceIndex].gameObject);
        }
        m_choiceButtons.Clear();
        m_defaultChoiceButton.Choice = null;

        m_encounterEventText.text = string.Empty;

        // Both luck abilities can trigger at most once per event; these flags enforce that.
        m_chanceCardGuardianAngel = false;
        m_chanceCardCursedLuck = false;
    }

    /// <summary>
    /// Callback for when a Choice has been clicked and chosen
    /// </summary>
    /// <param name="a_choiceButton">The clicked choice button</param>
    private void OnChoicePressed(UIChoiceButton a_choiceButton)
    {
        // Choice is cleared before processing so the chance display does not keep showing the
        // previous choice.
        m_chanceDisplay.Choice = null;
        UISelectionManager.Instance.SetUICameraSelectedObject(null);

        ProcessChoice(a_choiceButton.Choice);
    }

    /// <summary>
    /// Applies the chosen Choice directly, or deals its chance Cards first when it has any
    /// </summary>
    /// <param name="a_choice">The chosen Choice</param>
    private void ProcessChoice(Choice a_choice)
    {
        Debug.Log("Choice Chosen: " + a_choice.gameObject.name);

        if (a_choice.ChanceCards.Count == 0)
        {
            ApplyChoice(a_choice);
        }
        else
        {
            StartCoroutine(CreateChanceCards(a_choice));
        }
    }

    /// <summary>
    /// Process the result of the chosen Choice
    /// </summary>
    /// <param name="a_choice">The Choice's result</param>
    private void ApplyChoice(Choice a_choice)
    {
        // The event is told of the choice before the UI transition, so QueuedEventResults below
        // already reflects it.
        m_encounterEvent.OnChoiceChosen(a_choice);

        UIChoiceButton chosenButton = null;
        // Unchosen buttons are hidden, not destroyed; Reset destroys them when the next event is
        // set.
        foreach (UIChoiceButton button in m_choiceButtons)
        {
            if (button.Choice != a_choice)
            {
                button.gameObject.SetActive(false);
            }
            else
            {
                chosenButton = button;
            }
        }

        StartCoroutine(TransitionChoice(a_choice, chosenButton));

        // Any queued result marked SkipContinue advances at once without waiting for the continue
        // button.
        if (m_encounterEvent.QueuedEventResults.Any(r => r.SkipContinue))
        {
            Continue();
        }
        else
        {
            UISelectionManager.Instance.UnlockGroup();
            UISelectionManager.Instance.SetSelectableGroup(m_selectableGroup, true, true);
            UISelectionManager.Instance.SetUICameraSelectedObject(m_continueButton.Selectable);
        }
    }

    /// <summary>
    /// Deals the Choice's chance Cards, shows them, flips them face down and shuffles them
    /// </summary>
    /// <param name="a_choice">The chosen Choice</param>
    private IEnumerator CreateChanceCards(Choice a_choice)
    {
        UISelectionManager.Instance.UnlockGroup();
        // Input stays blocked through dealing, showing and shuffling, and only opens on the card
        // group at the end.
        UISelectionManager.Instance.BlockSelection();

        CardChoiceContainer choiceContainer = DeckManager.Instance.CardChoiceContainer;

        List<Card> chanceCards = a_choice.CreateChanceCards(DeckManager.Instance.ChanceContainer);
        CardChoiceContainer.CardChoiceData choiceData = new CardChoiceContainer.CardChoiceData()
        {
            sourceContainer = DeckManager.Instance.ChanceContainer,
            cards = chanceCards,
            continueAction = OnChanceCardClicked
        };

        yield return StartCoroutine(choiceContainer.SetupChoice(choiceData, false));

        if (m_onChanceCardsCreated != null)
        {
            m_onChanceCardsCreated();
        }

        yield return StartCoroutine(choiceContainer.WaitForCardTransitions());

        m_effectSet.Trigger("chance_cards_show", m_model);
        // A null card just shows every card face up; nothing is chosen.
        yield return StartCoroutine(RevealChances(null));

        yield return new WaitForSeconds(1);

        choiceContainer.FlipCards(true, true);
        m_effectSet.Trigger("chance_cards_hide", m_model);

        yield return StartCoroutine(choiceContainer.WaitForCardTransitions());

        m_effectSet.Trigger("chance_cards_shuffle_start", m_model);
        // The argument to AnimatedShuffle matches the one in the cursed luck reshuffle; keep them
        // equal so both shuffles look the same.
        yield return StartCoroutine(choiceContainer.AnimatedShuffle(2));
        m_effectSet.Trigger("chance_cards_shuffle_stop", m_model);

        UISelectionManager.Instance.UnlockGroup();
        UISelectionManager.Instance.SetSelectableGroup(choiceContainer.SelectableGroup, true, true);
    }

    /// <summary>
    /// Returns the chosen card to the chance container and ends the card choice
    /// </summary>
    /// <param name="a_chosenCard">The chosen card</param>
    private IEnumerator RemoveChanceCards(ChanceCard a_chosenCard)
    {
        CardChoiceContainer choiceContainer = DeckManager.Instance.CardChoiceContainer;

        m_effectSet.Trigger("chance_cards_remove", m_model);
        choiceContainer.FlipCards(true, false);

        // Only the chosen card is dealt back here; EndChoice handles the rest.
        for (int cardIndex = choiceContainer.Cards.Count - 1; cardIndex >= 0; cardIndex--)
        {
            Card card = choiceContainer.Cards[cardIndex];
            if (card == a_chosenCard)
            {
                CardManager.Instance.DealCard(choiceContainer, DeckManager.Instance.ChanceContainer, card);
            }
        }

        choiceContainer.EndChoice();

        yield return StartCoroutine(DeckManager.Instance.ChanceContainer.WaitForCardTransitions());

        // Also waits on the chosen card's discard deck, whose transitions may be running at the
        // same time.
        yield return StartCoroutine(DeckManager.Instance.GetDiscardDeck(a_chosenCard).WaitForCardTransitions());
    }

    /// <summary>
    /// Callback for when a ChanceCard has been clicked and chosen
    /// </summary>
    /// <param name="a_card">The chance Card for this event</param>
    private void OnChanceCardClicked(Card a_card)
    {
        ChanceCard selectedChanceCard = a_card as ChanceCard;

        // A locked selection means a reveal is already running, so further clicks are ignored.
        if (selectedChanceCard != null && UISelectionManager.Instance.LockedObject == null)
        {
            bool wasFlipped = selectedChanceCard.Flipped;

            if (wasFlipped)
            {
                // Position is stored so either luck ability can later put the card back in the
                // same slot.
                m_chanceCardIndex = selectedChanceCard.Container.Cards.IndexOf(selectedChanceCard);

                // Guardian angel is checked first; cursed luck is checked only when it does not
                // trigger, and the normal reveal runs only when neither does.
                if (!ChanceCardGuardianAngel(selectedChanceCard) && !ChanceCardCursedLuck(selectedChanceCard))
                {
                    UISelectionManager.Instance.LockSelectedObject(true);
                    StartCoroutine(RevealChances(selectedChanceCard));
                }
            }
        }
    }

    /// <summary>
    /// Checks if the selected card is a guardian angel card. If it is,
    /// show the revealed card before progressing.
    /// </summary>
    /// <param name="a_card">The chosen chance Card</param>
    /// <returns>True if this card is a guardian angel card</returns>
    private bool ChanceCardGuardianAngel(ChanceCard a_card)
    {
        // The handler's return value decides whether this card triggers the ability.
        if (!m_chanceCardGuardianAngel && m_onChanceCardGuardianAngel != null && m_onChanceCardGuardianAngel(a_card))
        {
            m_chanceCardGuardianAngel = true;
            DeckManager.Instance.ZoomContainer.ZoomCard(a_card, a_card.Container, OnChanceCardZoomContinue, OnChanceCardZoomCancel);

            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Checks if the selected card is a cursed luck card. If it is,
    /// the chance Cards are revealed and shuffled again.
    /// </summary>
    /// <param name="a_card">The chosen chance Card</param>
    /// <returns>True if this card is a cursed luck card</returns>
    private bool ChanceCardCursedLuck(ChanceCard a_card)
    {
        if (!m_chanceCardCursedLuck && m_onChanceCardCursedLuck != null && m_onChanceCardCursedLuck(a_card))
        {
            m_chanceCardCursedLuck = true;
            StartCoroutine(DoChanceCardZoomCancel(a_card));

            return true;
        }

        return false;
    }

    /// <summary>
    /// Callback for when zooming on a Card has completed and the guardian angel ability is used
    /// </summary>
    /// <param name="a_card">The zoomed Card</param>
    private void OnChanceCardZoomContinue(Card a_card)
    {
        StartCoroutine(DoChanceCardZoomContinue(a_card));
    }

    /// <summary>
    /// Callback for when zooming on a Card has been cancelled
    /// </summary>
    /// <param name="a_card">The zoomed Card</param>
    private void OnChanceCardZoomCancel(Card a_card)
    {
        StartCoroutine(DoChanceCardZoomCancel(a_card));
    }

    /// <summary>
    /// Places the selected chance Card in the center of the screen for the Guardian Angel ability
    /// and continue by revealing the rest of the Cards.
    /// </summary>
    /// <param name="a_card">The chosen chance Card</param>
    private IEnumerator DoChanceCardZoomContinue(Card a_card)
    {
        ChanceCard chanceCard = a_card as ChanceCard;
        CardChoiceContainer choiceContainer = DeckManager.Instance.CardChoiceContainer;

        // The zoomed card is dealt back to its former position in the choice container.
        CardManager.Instance.DealCard(a_card.Container, choiceContainer, a_card, m_chanceCardIndex);

        UISelectionManager.Instance.UnlockGroup();
        UISelectionManager.Instance.SetSelectableGroup(choiceContainer.SelectableGroup, true, true);
        UISelectionManager.Instance.SetUICameraSelectedObject(a_card.Selectable);
        UISelectionManager.Instance.LockSelectedObject(true);

        yield return StartCoroutine(choiceContainer.WaitForCardTransitions());

        // After a guardian angel reveal the same card can still trigger cursed luck.
        if (!ChanceCardCursedLuck(chanceCard))
        {
            StartCoroutine(RevealChances(a_card as ChanceCard));
        }
    }

    /// <summary>
    /// Places the selected chance Card to the original location and then shuffle all Cards again for the Cursed Luck ability
    /// </summary>
    /// <param name="a_card">The chosen chance Card</param>
    private IEnumerator DoChanceCardZoomCancel(Card a_card)
    {
        UISelectionManager.Instance.LockSelectedObject(false);
        UISelectionManager.Instance.UnlockGroup();
        UISelectionManager.Instance.BlockSelection();

        CardChoiceContainer choiceContainer = DeckManager.Instance.CardChoiceContainer;

        // A card that was never zoomed is still in the choice container and is not dealt again.
        if (a_card.Container != choiceContainer)
        {
            CardManager.Instance.DealCard(a_card.Container, choiceContainer, a_card, m_chanceCardIndex);
            yield return StartCoroutine(choiceContainer.WaitForCardTransitions());
        }

        yield return StartCoroutine(RevealChances(null));

        // History is switched off while the group is reselected after the shuffle, so a
        // pre-shuffle selection is not restored; the previous setting is put back afterwards.
        bool useHistory = choiceContainer.SelectableGroup.UseHistory;

        yield return new WaitForSeconds(1);

        choiceContainer.FlipCards(true, true);
        yield return StartCoroutine(choiceContainer.WaitForCardTransitions());
        yield return StartCoroutine(choiceContainer.AnimatedShuffle(2));

        UISelectionManager.Instance.UnlockGroup();
        choiceContainer.SelectableGroup.UseHistory = false;
        UISelectionManager.Instance.SetSelectableGroup(choiceContainer.SelectableGroup, true, true);
        choiceContainer.SelectableGroup.UseHistory = useHistory;
    }

    /// <summary>
    /// Unlocks the UI, removes the chance cards and applies the card's choice
    /// </summary>
    /// <param name="a_chanceCard">The card that was chosen</param>
    private IEnumerator OnChanceChosen(ChanceCard a_chanceCard)
    {
        UISelectionManager.Instance.LockSelectedObject(false);
        UISelectionManager.Instance.UnlockGroup();
        UISelectionManager.Instance.BlockSelection();

        yield return StartCoroutine(RemoveChanceCards(a_chanceCard));

        // Handlers run one after another, each finishing before the next starts, and all finish
        // before the choice is applied.
        foreach (OnChanceCardChosenHandler handler in m_onChanceCardChosen)
        {
            IEnumerator coroutine = handler(a_chanceCard);
            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
        }

        ApplyChoice(a_chanceCard.Choice);
    }

    /// <summary>
    /// Reveals all face down chance cards in the choice container
    /// </summary>
    private IEnumerator RevealChances(ChanceCard a_selectedChanceCard)
    {
        CardChoiceContainer choiceContainer = DeckManager.Instance.CardChoiceContainer;

        m_effectSet.Trigger("chance_cards_reveal", m_model);
        choiceContainer.FlipCards(false, true);

        yield return StartCoroutine(choiceContainer.WaitForCardTransitions());

        // Only a selected card goes on to be applied; a one-second pause lets the player see all
        // faces first.
        if ((a_selectedChanceCard != null))
        {
            yield return new WaitForSeconds(1);

            a_selectedChanceCard.Activate();
            // Started rather than yielded, so this reveal ends while the choice is still being
            // applied.
            StartCoroutine(OnChanceChosen(a_selectedChanceCard));
        }
    }

    /// <summary>
    /// Visualizes the chosen Choice and shows its result and instructions
    /// </summary>
    /// <param name="a_choice">The choice</param>
    /// <param name="a_choiceButton">The choice's UI button</param>
    private IEnumerator TransitionChoice(Choice a_choice, UIChoiceButton a_choiceButton)
    {
        m_encounterEventText.text = string.Empty;

        if (a_choiceButton != null)
        {
            a_choiceButton.SetColour(true);
            a_choiceButton.IsEnabled = false;

            a_choiceButton.transform.parent = m_selectedChoiceTransform;
            TweenPosition tween = TweenPosition.Begin(a_choiceButton.gameObject, 0.25f, Vector3.zero);
            // Waits for the move into the selected slot before the result text replaces the event
            // text.
            yield return new WaitForSeconds(tween.duration);
        }

        string instructionsString = string.Empty;

        List<EncounterEventResult> instructionResults = a_choice.Result.EncounterEventResults
                    .Where(r => !string.IsNullOrEmpty(r.LocalisedInstructionText)).ToList();

        for (int resultIndex = 0; resultIndex < instructionResults.Count; resultIndex++)
        {
            instructionsString += instructionResults[resultIndex].LocalisedInstructionText + "\n";
        }

        // Combat results never add the win-token line, even when they set WinTokens.
        if (a_choice.Result.EncounterEventResults.Any(r => r.WinTokens && !typeof(CombatEventResult).IsAssignableFrom(r.GetType())))
        {
            instructionsString = instructionsString + UIUtils.GetString("ENCOUNTER_INSTRUCTIONS_WIN_TOKEN");
        }

        // Drops the last newline added by the loop above.
        instructionsString = instructionsString.TrimEnd();

        m_encounterEventText.fontSize = m_defaultFontSize;
        m_instructionsText.fontSize = m_defaultFontSize;

        UIUtils.SetLabelText(m_encounterEventText, a_choice.Result.ResultText);
        m_instructionsText.text = instructionsString;

        // Labels are set at default size first, since SetLabelText may shrink them; both then take
        // the smaller size so they match.
        int fontSize = Mathf.Min(m_encounterEventText.fontSize, m_instructionsText.fontSize);
        m_encounterEventText.fontSize = fontSize;
        m_instructionsText.fontSize = fontSize;
    }

    /// <summary>
    /// Callback for when an EncounterEvent is completed
    /// </summary>
    /// <param name="a_event">The EncounterEvent</param>
    private void OnEncounterEventComplete(EncounterEvent a_event)
    {
        // Detached first, so each event completes the panel only once even if it fires again.
        a_event.OnComplete -= OnEncounterEventComplete;

        DeckManager deckManager = DeckManager.Instance;

        // Both draw containers are emptied one top card at a time, each going to that card's own
        // discard deck.
        while (deckManager.PlayerDrawContainer.Cards.Count > 0)
        {
            CardManager.Instance.DealCard(deckManager.PlayerDrawContainer, deckManager.GetDiscardDeck(deckManager.PlayerDrawContainer.TopCard));
        }

        while (deckManager.DealerDrawContainer.Cards.Count > 0)
        {
            CardManager.Instance.DealCard(deckManager.DealerDrawContainer, deckManager.GetDiscardDeck(deckManager.DealerDrawContainer.TopCard));
        }

        Continue();
    }

    /// <summary>
    /// Retrieve UISelectableItem based on selectable choice button
    /// </summary>
    /// <returns>The item to select, or null if there is none</returns>
    private UISelectableItem GetSelection()
    {
        // The default button wins whenever it holds a choice; otherwise the first enabled spawned
        // button is used, or null.
        if (m_defaultChoiceButton.Choice != null)
        {
            return m_defaultChoiceButton.Selectable;
        }
        else
        {
            foreach (UIChoiceButton choiceButton in m_choiceButtons)
            {
                if (choiceButton.IsEnabled)
                {
                    return choiceButton.Selectable;
                }
            }
        }

        return null;
    }
}
