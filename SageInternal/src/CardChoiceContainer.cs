/*
 * Deals a set of cards into a choice area, wires click and cancel callbacks from a CardChoiceData,
 * and later sends every card on to a discard container. SetupChoice makes each card its own
 * clickable option, while SetupChoiceSet sends click and cancel through one separate selectable
 * and locks the selection on it. Both run InitChoice, which deals the cards, waits for their
 * transitions, runs the optional OnCardChoiceInit coroutine, then shows the choice text and
 * darkening; EndChoice undoes this. AnimatedShuffle reshuffles the cards under a temporary layout
 * and reposition duration, then restores both.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections;
using System.Collections.Generic;


public class CardChoiceContainer : CardContainer
{
  /// <summary>
  /// Upper limit on how many cards GenerateCardList will put into a CardChoiceData's list.
  /// </summary>
  public static readonly int maxCards = 9;

  /// <summary>
  /// Run by InitChoice after the dealt cards finish moving and before the choice text appears; it
  /// gets the full card list, null entries included, and the source container.
  /// </summary>
  public delegate IEnumerator OnCardChoiceInitHandler(List<Card> a_cards, CardContainer a_sourceContainer);
  public OnCardChoiceInitHandler OnCardChoiceInit
  {
    get; set;
  }

  [SerializeField]
  private CardContainerLayout m_shuffleLayoutPrefab;
  [SerializeField]
  private float m_shuffleRepositionDuration = 0.0f;

  [SerializeField]
  private UISelectableItem m_setChoiceSelectable;
  [SerializeField]
  private UISelectableGroup m_setChoiceSelectableGroup;

  private CardContainer m_discardContainer;

  protected override void Awake()
  {
    base.Awake();
  }

  public IEnumerator SetupChoice(CardChoiceData a_data, bool a_select = true)
  {
    // If the list is empty or every entry is null, nothing is set up and the coroutine ends at
    // once.
    bool isValid = a_data.cards.Any(c => c != null);
    if (isValid)
    {
      // Cards stay unselectable while flying in; InitChoice sets this back to true after the
      // transitions finish.
      m_cardsSelectableInMotion = false;

      m_cardClickAction = c =>
        {
          a_data.continueAction(c);
        };
      m_selectableContextText = a_data.continueText;
      m_cardCancelAction = a_data.cancelAction;
      m_cancelContextText = a_data.cancelText;

      yield return StartCoroutine(InitChoice(a_data));

      if (a_select)
      {
        UISelectionManager.Instance.UnlockGroup();
        UISelectionManager.Instance.SetSelectableGroup(SelectableGroup, true, true);
      }
    }
  }

  public IEnumerator SetupChoiceSet(CardChoiceData a_data, bool a_select = true)
  {
    m_cardsSelectableInMotion = false;
      // In set mode the whole set is picked or cancelled at once, so both callbacks receive null
      // instead of a card, and the selection lock set below is released first.
      m_setChoiceSelectable.ClickAction = s =>
      {
        UISelectionManager.Instance.LockSelectedObject(false);
        a_data.continueAction(null);
      };
    m_selectableContextText = a_data.continueText;
    m_setChoiceSelectable.CancelAction = s =>
      {
        UISelectionManager.Instance.LockSelectedObject(false);
        a_data.cancelAction(null);
      };
    m_cancelContextText = a_data.cancelText;

    yield return StartCoroutine(InitChoice(a_data));

    if (a_select)
    {
      UISelectionManager.Instance.UnlockGroup();
      UISelectionManager.Instance.SetSelectableGroup(m_setChoiceSelectableGroup, true, true);
      UISelectionManager.Instance.LockSelectedObject(true);
    }
  }

  private IEnumerator InitChoice(CardChoiceData a_data)
  {
    // Null entries are skipped here, so the list may hold gaps.
    foreach (Card card in a_data.cards)
    {
      if (card != null)
      {
        CardManager.Instance.DealCard(card.Container, this, card);
      }
    }

    yield return StartCoroutine(WaitForCardTransitions());

    if (OnCardChoiceInit != null)
    {
      yield return StartCoroutine(OnCardChoiceInit(a_data.cards, a_data.sourceContainer));
    }

    m_cardsSelectableInMotion = true;

    // Saved for EndChoice; when null, EndChoice falls back to the discard deck for the current top
    // card.
    m_discardContainer = a_data.discardContainer;
    UIManager.Instance.CardChoiceUI.Show(a_data.text, a_data.textArgs);
    UIManager.Instance.Darken.Show();
  }

  public void EndChoice()
  {
    m_cardsSelectableInMotion = false;
    UIManager.Instance.CardChoiceUI.Hide();
    UIManager.Instance.Darken.Hide();
    // The loop ends only if each DealCard call takes a card out of this container.
    while (m_cards.Count > 0)
    {
      CardManager.Instance.DealCard(this, m_discardContainer != null ? m_discardContainer : DeckManager.Instance.GetDiscardDeck(this.TopCard));
    }
  }

  public class CardChoiceData
  {
    public string text = string.Empty;
    public object[] textArgs;
    public List<Card> cards = new List<Card>();

    public string continueText = "MENU_NAV_SELECT";
    public Action<Card> continueAction;
    public string cancelText = "MENU_NAV_BACK";
    public Action<Card> cancelAction;

    public CardContainer sourceContainer;
    public CardContainer discardContainer;

    /// <summary>
    /// Draws a_numCards times from sourceContainer, skipping cards already in the list and cards
    /// failing the predicate; with no predicate every card passes. Draws stop adding once the list
    /// holds maxCards, so 7 existing cards plus 5 requested adds only 2.
    /// </summary>
    public void GenerateCardList(int a_numCards, Expression<Func<Card, bool>> a_predicate = null)
    {
      Func<Card, bool> conditions = null;
      if (a_predicate != null)
      {
        conditions = a_predicate.Compile();
      }
      else
      {
        Expression<Func<Card, bool>> alwaysTrueFunc = c => true;
        conditions = alwaysTrueFunc.Compile();
      }

      for(int iCard = 0; iCard < a_numCards; ++iCard)
      {
        if(cards.Count < CardChoiceContainer.maxCards)
        {
          DrawCardInfo drawInfo = CardManager.Instance.GetCardFromDeck(sourceContainer, (c)=>!cards.Contains(c)&&conditions(c));
          cards.Add(drawInfo.Card);
        }
      }
    }
  }

  public override void AddCard(Card a_card, int a_index, string a_flightPath)
  {
    base.AddCard(a_card, a_index, a_flightPath);
    // Re-lays out after every add so the spacing fits the new card count.
    RepositionCards();
  }

  /// <summary>
  /// Each repetition shuffles, lays the cards out with the shuffle layout and waits for them to
  /// settle, with AddCardDuration swapped for m_shuffleRepositionDuration until the end.
  /// </summary>
  public IEnumerator AnimatedShuffle(int a_repetitions)
  {
    float originalDuration = AddCardDuration;
    AddCardDuration = m_shuffleRepositionDuration;

    Card card = null;
    for (int rep = 0; rep < a_repetitions; ++rep)
    {
      m_cards.Shuffle();
      SetLayout(m_shuffleLayoutPrefab, true);
      yield return StartCoroutine(WaitForCardTransitions());
    }

    // The card on top before the last shuffle is placed 0.1 seconds after the others so it lands
    // last.
    card = TopCard;
    m_cards.Shuffle();
    SetLayout(m_layoutPrefab, false);
    foreach (Card c in m_cards)
    {
      if (c != card)
        PositionCard(c, string.Empty);
    }
    yield return new WaitForSeconds(0.1f);
    PositionCard(card, string.Empty);

    yield return StartCoroutine(WaitForCardTransitions());

    ResetSelectables();
    AddCardDuration = originalDuration;
  }

  /// <summary>
  /// The shuffle changed the card order, so a list group's selectables are rebuilt in the new
  /// m_cards order; other group types are left as they are.
  /// </summary>
  void ResetSelectables()
  {
    if (m_selectable is UIListSelectableGroup)
    {
      UIListSelectableGroup group = m_selectable as UIListSelectableGroup;
      List<UISelectable> selectables = new List<UISelectable>();
      for (int card = 0; card < m_cards.Count; card++)
      {
        selectables.Add(m_cards[card].Selectable);
      }
      group.ResetSelectables(selectables);
    }
  }
}
