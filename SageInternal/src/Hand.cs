/*
 * A base hand that deals its cards to a separate combat container and back. It forwards each
 * combat-container camera and transform step to that container as a virtual method, so subclasses
 * can extend it. Card selection repositions the cards, and the hand's own selectable drives an
 * optional zoom toggle. Bring-to-front requests go to the layout when it is a HandLayout, and to
 * the base behaviour otherwise.
 */
using UnityEngine;

public class Hand : CardContainer
{
    [SerializeField]
    private MotionControllerToggle m_zoomToggle;

    [SerializeField]
    private CardContainerLayout m_combatLayoutPrefab;
    public CardContainerLayout CombatLayoutPrefab { get { return m_combatLayoutPrefab; } }

    [SerializeField]
    protected CardContainer m_combatContainer;
    public CardContainer CombatContainer { get { return m_combatContainer; } }
    // Whether the card order is reversed when dealt to container.
    [SerializeField]
    private bool m_reverseCombatContainer = false;

    protected override void OnCardSelected(Card a_card, bool a_selected)
    {
        base.OnCardSelected(a_card, a_selected);

        // Relays the cards on every selection change, so a layout whose target poses depend on
        // selection takes effect at once.
        RepositionCards();
    }

    // Linking the hand zoom toggle to the corresponding selectable itself. 
    // Doing this here rather then HandSelectable to ensure zoom motion comes after eval motions in overrides, esp for cancels.
    protected override void OnSelected(UISelectable a_selectable, bool a_selected)
    {
        base.OnSelected(a_selectable, a_selected);

        // Only the hand's own selectable drives the zoom; other selectables, or a missing toggle,
        // leave it alone.
        if (a_selectable == m_selectable && m_zoomToggle != null)
        {
            m_zoomToggle.Toggle(a_selected ? MotionControllerToggle.State.On : MotionControllerToggle.State.Off);
        }
    }

    public override void BringToFrontStart(Card a_card)
    {
        if (Layout is HandLayout)
        {
            HandLayout layout = Layout as HandLayout;
            // The layout records the card's index in m_cards as the zoomed one, then the cards are
            // moved to their new targets.
            layout.BringToFrontStart(a_card, m_cards);
            RepositionCards();
        }
        else
        {
            base.BringToFrontStart(a_card);
        }
    }

    public override void BringToFrontStop(Card a_card)
    {
        if (Layout is HandLayout)
        {
            HandLayout layout = Layout as HandLayout;
            layout.BringToFrontStop(a_card, m_cards);
            RepositionCards();
        }
        else
        {
            base.BringToFrontStop(a_card);
        }
    }

    public virtual void SendToCombatContainer()
    {
        while (m_cards.Count > 0)
        {
            // By default cards are taken from the end, so a hand of A, B, C is dealt as C, B, A;
            // with the reverse flag set they are taken from the front, as A, B, C. Recall uses the
            // same rule on the combat container. Both loops rely on DealCard removing the given
            // card.
            int index = m_reverseCombatContainer ? 0 : m_cards.Count - 1;
            CardManager.Instance.DealCard(this, m_combatContainer, m_cards[index]);
        }
    }

    public virtual void RecallFromCombatContainer()
    {
        while (m_combatContainer.Cards.Count > 0)
        {
            int index = m_reverseCombatContainer ? 0 : m_combatContainer.Cards.Count - 1;
            CardManager.Instance.DealCard(m_combatContainer, this, m_combatContainer.Cards[index]);
        }
    }

    public virtual void CacheCombatContainerTransforms()
    {
        m_combatContainer.CacheTransform();
    }

    public virtual void MoveCombatContainerToGameCamera()
    {
        m_combatContainer.MoveToGameCamera();
    }

    public virtual void CreateCombatContainerGameCameraTransform()
    {
        m_combatContainer.CreateGameCameraTransform();
    }

    public virtual void DetachCombatContainerFromUICameraTransform()
    {
        m_combatContainer.DetachFromUICameraTransform();
    }

    public virtual void MoveCombatContainerToUICamera(Camera a_oldCamera)
    {
        m_combatContainer.MoveToUICamera(a_oldCamera);
    }

    public virtual void RestoreCombatContainerTransform()
    {
        m_combatContainer.RestoreTransform();
    }

    public virtual void AttachCombatContainerToGameCameraTransform()
    {
        m_combatContainer.AttachToGameCameraTransform();
    }

    public virtual void DetachCombatContainerFromGameCameraTransform()
    {
        m_combatContainer.DetachFromGameCameraTransform();
    }

    public virtual void DestroyCombatContainerGameCameraTransform()
    {
        m_combatContainer.DestroyGameCameraTransform();
    }
}
