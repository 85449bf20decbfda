/*
 * Offers a choice between a card the player already owns and the new card on top of the zoom
 * container. Init stores three callbacks, binds the Y nav button to compare, deals the existing
 * card in, highlights both cards, and focuses selection. It then starts the panel and option
 * coroutines. Click takes the new card, cancel keeps the current one, and Y compares. The first of
 * these runs through Complete, which calls its callback once and clears all three, so later input
 * does nothing.
 */
using System;
using System.Collections;
using UnityEngine;

public class ExistingCardContainer : CardContainer
{
    [SerializeField]
    private UILabel m_text;
    [SerializeField]
    private UITween m_panelTween;
    [SerializeField]
    private UISelectableItem m_selectableItem;
    [SerializeField]
    private UICardOption m_yourCardOption;
    [SerializeField]
    private UICardOption m_newCardOption;

    private System.Action m_onYourCardAction;
    private System.Action m_onNewCardAction;
    private System.Action m_onCompareAction;

    protected override void Awake()
    {
        base.Awake();

        m_selectableItem.ClickAction = (s) => OnNewCard();
        m_selectableItem.CancelAction = (s) => OnYourCard();
    }

    public void Init(Card a_card, System.Action a_onYourCard, System.Action a_onNewCard, System.Action a_onCompare)
    {
        m_onYourCardAction = a_onYourCard;
        m_onNewCardAction = a_onNewCard;
        m_onCompareAction = a_onCompare;

        UIUtils.SetLabelText(UIManager.Instance.PrimaryNavBar.YButton.Label, "MENU_NAV_COMPARE");
        UIManager.Instance.PrimaryNavBar.YButton.Action = OnCompare;

        // Dealt before the coroutines start, so TopCard is this card when ShowPanel and
        // InitCardOptions read it.
        CardManager.Instance.DealCard(a_card.Container, this, a_card);

        a_card.CardTemplate.NewHighlight = true;
        DeckManager.Instance.ZoomContainer.TopCard.CardTemplate.NewHighlight = true;

        UISelectionManager.Instance.UnlockGroup();
        UISelectionManager.Instance.SetSelectableGroup(SelectableGroup, true, true);

        StartCoroutine(ShowPanel());
        StartCoroutine(InitCardOptions());
    }

    private void OnYourCard()
    {
        if (m_onYourCardAction != null)
        { Complete(m_onYourCardAction); }
    }

    private void OnNewCard()
    {
        if (m_onNewCardAction != null)
        { Complete(m_onNewCardAction); }
    }

    private void OnCompare()
    {
        if (m_onCompareAction != null)
        { Complete(m_onCompareAction); }
    }

    private void Complete(System.Action a_action)
    {
        // Stops ShowPanel and InitCardOptions. An option whose Init never ran stays inactive and
        // is skipped below.
        StopAllCoroutines();
        StartCoroutine(HidePanel());

        if (m_yourCardOption.IsActive)
        {
            m_yourCardOption.Complete();
        }

        if (m_newCardOption.IsActive)
        {
            m_newCardOption.Complete();
        }

        TopCard.CardTemplate.NewHighlight = false;
        DeckManager.Instance.ZoomContainer.TopCard.CardTemplate.NewHighlight = false;

        UISelectionManager.Instance.UnlockGroup();

        // Runs after the highlights are cleared and the selection group is unlocked. The stored
        // callbacks are cleared only after it returns.
        a_action();

        m_onYourCardAction = null;
        m_onNewCardAction = null;
        m_onCompareAction = null;

        UIManager.Instance.PrimaryNavBar.YButton.Action = null;
    }

    private IEnumerator InitCardOptions()
    {
        // Both cards are captured up front. The options are initialised only after each card's
        // motion animation finishes, one after the other.
        Card yourCard = TopCard;
        Card newCard = DeckManager.Instance.ZoomContainer.TopCard;

        // Give the card time to dock.
        yield return StartCoroutine(yourCard.MotionController.WaitForAnimation());
        yield return StartCoroutine(newCard.MotionController.WaitForAnimation());

        // Init the economy comparisons.
        m_yourCardOption.Init(yourCard, OnYourCard);
        m_newCardOption.Init(newCard, OnNewCard);
    }

    private IEnumerator ShowPanel()
    {
        UIManager.Instance.Darken.Show();

        UIUtils.SetLabelText(m_text, "EXISTING_ITEM_REPLACE", UIUtils.GetString(TopCard.Title), UIUtils.GetString(DeckManager.Instance.ZoomContainer.TopCard.Title));

        float duration = m_panelTween.Show();
        float time = Game.RealTime;
        // Waits for the duration returned by the tween, measured on Game.RealTime.
        while (Game.RealTime - time < duration)
        { yield return null; }
    }

    private IEnumerator HidePanel()
    {
        float duration = m_panelTween.Hide();
        float time = Game.RealTime;
        while (Game.RealTime - time < duration)
        { yield return null; }

        UIManager.Instance.Darken.Hide();
    }
}
