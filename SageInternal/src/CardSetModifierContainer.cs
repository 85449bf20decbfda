/*
 * Card container that holds the cards of a card-set modification and offers buttons acting on all
 * of them at once. Awake wires each button's click action, and all but the complete button get a
 * select handler that writes a prompt into the title. Add and unpin deal every card to the deck
 * matching its type, and remove burns the cards in turn and then clears the container. Upgrade
 * replaces each card through CardManager using the matching descriptor from Upgrades, then selects
 * the complete button, whose click deals the upgraded cards out.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CardSetModifierContainer : CardContainer
{
    [SerializeField]
    private UILabel m_title = null;

    [SerializeField]
    private UISelectableItem m_addSelectable = null;

    [SerializeField]
    private UISelectableItem m_removeSelectable = null;

    [SerializeField]
    private UISelectableItem m_unpinSelectable = null;

    [SerializeField]
    private UISelectableItem m_upgradeBeginSelectable = null;

    [SerializeField]
    private UISelectableItem m_upgradeCompleteSelectable = null;

    /// <summary>
    /// Source of the add, remove and unpin prompt texts, set through ModifierCardSet. While it is
    /// null, those select handlers leave the title unchanged.
    /// </summary>
    private CardSet m_modifierCardSet = null;

    /// <summary>
    /// Matched to cards by the FromPrefab card data Id inside UpgradeCards, and emptied when that
    /// coroutine finishes.
    /// </summary>
    private List<Token.UpgradeDescriptor> m_upgrades = new List<Token.UpgradeDescriptor>();

    private Modifiers.Data m_modifiers = new Modifiers.Data();
    public Modifiers.Data Modifiers { get { return m_modifiers; } }

    private CardSetModificationLayout CardSetModificationLayout { get { return Layout as CardSetModificationLayout; } }
    public UISelectableItem AddSelectable { get { return m_addSelectable; } }
    public UISelectableItem RemoveSelectable { get { return m_removeSelectable; } }
    public UISelectableItem UnpinSelectable { get { return m_unpinSelectable; } }
    public UISelectableItem UpgradeBeginSelectable { get { return m_upgradeBeginSelectable; } }

    public List<Token.UpgradeDescriptor> Upgrades
    {
        get { return m_upgrades; }
        set { m_upgrades = value; }
    }

    public int Columns { set { CardSetModificationLayout.Columns = value; } }
    public CardSet ModifierCardSet { set { m_modifierCardSet = value; } }

    /// <summary>
    /// The complete button gets only a click action, so selecting it leaves whatever title was last
    /// written.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_addSelectable.ClickAction = OnAddClicked;
        m_addSelectable.OnSelectEvent += OnAddSelected;

        m_removeSelectable.ClickAction = OnRemoveClicked;
        m_removeSelectable.OnSelectEvent += OnRemoveSelected;

        m_unpinSelectable.ClickAction = OnUnpinClicked;
        m_unpinSelectable.OnSelectEvent += OnUnpinSelected;

        m_upgradeBeginSelectable.ClickAction = OnUpgradeBeginClicked;
        m_upgradeBeginSelectable.OnSelectEvent += OnUpgradeSelected;

        m_upgradeCompleteSelectable.ClickAction = OnUpgradeCompleteClicked;

        m_title.text = string.Empty;
    }
    
    /// <summary>
    /// Picks the deck a card returns to by its runtime type, testing encounter, equipment and
    /// monster cards first. Fortune cards go to the supply or pain deck and modifier cards to the
    /// blessing or curse deck, according to their Type. Anything else, including a fortune or
    /// modifier card of another Type, goes to OffscreenContainer.
    /// </summary>
    private CardContainer GetTargetContainer(Card a_card)
    {
        DeckManager dm = DeckManager.Instance;

        if (typeof(EncounterCard).IsAssignableFrom(a_card.GetType()))
        {
            return dm.EncounterDeck;
        }

        if (typeof(EquipmentCard).IsAssignableFrom(a_card.GetType()))
        {
            return dm.EquipmentDeck;
        }

        if (typeof(MonsterCard).IsAssignableFrom(a_card.GetType()))
        {
            return dm.MonsterDeck;
        }

        if (typeof(FortuneCard).IsAssignableFrom(a_card.GetType()))
        {
            FortuneCard fc = a_card as FortuneCard;
            if (fc.Type == FortuneCard.FortuneType.Supply)
            {
                return dm.SupplyDeck;
            }
            else if (fc.Type == FortuneCard.FortuneType.Pain)
            {
                return dm.PainDeck;
            }

        }
        else if (typeof(ModifierCard).IsAssignableFrom(a_card.GetType()))
        {
            ModifierCard mc = a_card as ModifierCard;
            if (mc.Type == ModifierCard.ModifierType.Blessing)
            {
                return dm.BlessingDeck;
            }
            else if (mc.Type == ModifierCard.ModifierType.Curse)
            {
                return dm.CurseDeck;
            }
        }

        return dm.OffscreenContainer;
    }

    public override void AddCard(Card a_card, int a_index, string a_flightPath)
    {
        base.AddCard(a_card, a_index, a_flightPath);
        // The template's pin mark mirrors the card data while the card is held here, and
        // RemoveCard clears it.
        a_card.CardTemplate.Pinned = a_card.CardData.Pinned;
    }

    public override void RemoveCard(Card a_card)
    {
        base.RemoveCard(a_card);
        a_card.CardTemplate.Pinned = false;
    }

    protected override void OnCardRemoved(Card a_card)
    {
        base.OnCardRemoved(a_card);

        // The title is cleared once the last card leaves, so no prompt remains over an empty
        // container.
        if (m_cards.Count == 0)
        {
            m_title.text = string.Empty;
        }
    }

    private void OnAddSelected(UISelectable a_selectable, bool a_selected)
    {
        if (a_selected && m_modifierCardSet != null)
        {
            // An empty AddText falls back to a message naming the card set's GameObject.
            UIUtils.SetLabelText(m_title, (m_modifierCardSet.AddText != string.Empty 
                                            ? m_modifierCardSet.AddText 
                                            : "NO ADD TEXT FOUND ON CARDSET " + m_modifierCardSet.gameObject.name));
        }
    }

    private void OnAddClicked(UISelectable a_selectable)
    {
        // The UI selection is cleared first. The loop then always deals index 0, relying on each
        // DealCard taking that card out of m_cards.
        UISelectionManager.Instance.SetUICameraSelectedObject(null);

        while (m_cards.Count > 0)
        {
            Card card = m_cards[0];
            CardManager.Instance.DealCard(card.Container, GetTargetContainer(card));
        }
    }

    private void OnRemoveSelected(UISelectable a_selectable, bool a_selected)
    {
        if (a_selected && m_modifierCardSet != null)
        {
            UIUtils.SetLabelText(m_title, (m_modifierCardSet.RemoveText != string.Empty 
                                            ? m_modifierCardSet.RemoveText 
                                            : "NO REMOVE TEXT FOUND ON CARDSET " + m_modifierCardSet.gameObject.name));
        }
    }

    private void OnRemoveClicked(UISelectable a_selectable)
    {
        UISelectionManager.Instance.SetUICameraSelectedObject(null);
        // BurnCards copies the list before burning, so m_cards may change while the cards burn.
        StartCoroutine(BurnCards(m_cards));
    }

    private void OnUnpinSelected(UISelectable a_selectable, bool a_selected)
    {
        if (a_selected && m_modifierCardSet != null)
        {
            UIUtils.SetLabelText(m_title, (m_modifierCardSet.UnpinText != string.Empty
                                      ? m_modifierCardSet.UnpinText
                                      : "NO UNPIN TEXT FOUND ON CARDSET " + m_modifierCardSet.gameObject.name));
        }
    }

    private void OnUnpinClicked(UISelectable a_selectable)
    {
        UISelectionManager.Instance.SetUICameraSelectedObject(null);
        StartCoroutine(UnpinCards(m_cards));
    }

    private void OnUpgradeSelected(UISelectable a_selectable, bool a_selected)
    {
        if (a_selected)
        {
            // Unlike the other prompts, this is fixed text and is shown even when no
            // ModifierCardSet is set.
            UIUtils.SetLabelText(m_title, "CARDSET_UPGRADE_CARDS");
        }
    }

    private void OnUpgradeBeginClicked(UISelectable a_selectable)
    {
        UISelectionManager.Instance.SetUICameraSelectedObject(null);
        StartCoroutine(UpgradeCards());
    }

    private void OnUpgradeCompleteClicked(UISelectable a_selectable)
    {
        UISelectionManager.Instance.SetUICameraSelectedObject(null);

        while (m_cards.Count > 0)
        {
            // Each pass deals TopCard from this container and relies on DealCard removing it, so
            // the loop ends once the container is empty.
            CardManager.Instance.DealCard(this, GetTargetContainer(TopCard));
        }
    }

    private IEnumerator BurnCards(List<Card> a_cards)
    {
        m_title.text = string.Empty;

        // Reversing the copy and then walking it from the end burns the cards in their original
        // order. For example, A, B and C start burning at 0s, 0.4s and 0.8s, and only C's burn is
        // awaited before Clear.
        List<Card> burnCards = new List<Card>(a_cards);
        burnCards.Reverse();
        
        for (int i = burnCards.Count - 1; i >= 0; i--)
        {
            if (i == 0)
            {
                yield return StartCoroutine(burnCards[i].Burn());
            }
            else
            {
                StartCoroutine(burnCards[i].Burn());
                yield return new WaitForSeconds(0.4f);
            }
        }

        Clear();
    }

    private IEnumerator UnpinCards(List<Card> a_cards)
    {
        m_title.text = string.Empty;

        // Every template is unpinned 0.5s apart before any card is dealt, so each pin mark visibly
        // clears first.
        foreach (Card card in a_cards)
        {
            card.CardTemplate.Pinned = false;
            yield return new WaitForSeconds(0.5f);
        }

        while (m_cards.Count > 0)
        {
            Card card = m_cards[0];
            CardManager.Instance.DealCard(card.Container, GetTargetContainer(card));
        }
    }

    private IEnumerator UpgradeCards()
    {
        // Walks from the last card to the first, starting each upgrade 0.4s apart. Only the
        // upgrade of index 0, which starts last, is awaited in full.
        for (int i = m_cards.Count - 1; i >= 0; i--)
        {
            Card card = m_cards[i];
            Token.UpgradeDescriptor upgrade = m_upgrades.FirstOrDefault(u => u.FromPrefab.CardData.Id == card.CardData.Id);

            if (i == 0)
            {
                yield return StartCoroutine(CardManager.Instance.UpgradeCard(card, upgrade.ToPrefab, upgrade.Difficulty, Player.Instance.CardSet));
            }
            else
            {
                StartCoroutine(CardManager.Instance.UpgradeCard(card, upgrade.ToPrefab, upgrade.Difficulty, Player.Instance.CardSet));
                yield return new WaitForSeconds(0.4f);
            }
        }

        m_upgrades.Clear();

        // Selection moves to the complete button, whose click deals the upgraded cards out.
        UISelectionManager.Instance.SetUICameraSelectedObject(m_upgradeCompleteSelectable);
    }
}
