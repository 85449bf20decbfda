/*
 * Shows one card enlarged in front of everything, with an optional lore or compare panel and trait
 * tutorials. ZoomCard stores the unzoom and cancel callbacks and wires click and cancel to Unzoom
 * and CancelZoom only when those callbacks exist. It then deals the card in. Once the card's
 * motion finishes, it opens the lore or compare panel and queues unseen trait tutorials. Unzoom
 * and CancelZoom stop running coroutines, close the panel the top card needs, clear both callbacks
 * and call the chosen one with the top card. Adding the first card darkens the screen, and
 * removing the last card lifts the darkening.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ZoomContainer : CardContainer
{
    #region Editor Fields
    [SerializeField]
    private Transform m_panelLayoutTransform;
    [SerializeField]
    private ZoomPanelLayout m_encounterPanelLayoutPrefab;
    [SerializeField]
    private ZoomPanelLayout m_defaultPanelLayoutPrefab;
    /// <summary>
    /// Show and Hide return durations that ShowPanel and HidePanel pass to the container's motion.
    /// </summary>
    [SerializeField]
    private UITween m_panelTween;
    #endregion

    #region Member Variables
    private ZoomPanelLayout m_panelLayout;
    /// <summary>
    /// Callbacks for the current zoom. Both are cleared before either one runs, so once one has
    /// fired the other can no longer fire for the same zoom.
    /// </summary>
    private Action<Card> m_onUnzoomAction, m_onCancelZoomAction;
    /// <summary>
    /// Position in m_tutorialQueue of the dialogue now showing; reset to 0 when the queue is
    /// finished.
    /// </summary>
    private int m_tutorialIndex;
    private List<TraitInfo> m_tutorialQueue = new List<TraitInfo>();
    #endregion

    #region Properties
    /// <summary>
    /// The lore panel applies to any card in the deck builder, and elsewhere to special encounter
    /// and upgrade cards. It is checked before ShowInfoPanel, so it wins when both hold.
    /// </summary>
    private bool ShowLorePanel
    {
        get
        {
            Card topCard = Cards.FirstOrDefault();
            if (topCard == null)
                return false;

            return (Game.Instance.ActiveGameState is GameState_DeckBuilder ||
                    topCard is SpecialEncounterCard ||
                    topCard is UpgradeCard);
        }
    }

    /// <summary>
    /// The compare panel is used only for equipment and modifier cards, and only when no Shop
    /// instance exists.
    /// </summary>
    private bool ShowInfoPanel
    {
        get
        {
            Card topCard = Cards.FirstOrDefault();
            if (topCard == null)
                return false;

            return (Shop.Instance == null && 
                    (topCard is EquipmentCard ||
                     topCard is ModifierCard));
        }
    }
    #endregion

    #region Public Functions
    public void ZoomCard(Card a_card, CardContainer a_fromContainer, Action<Card> a_onUnzoom, Action<Card> a_onCancelZoom = null)
    {
        // This overload stops running coroutines first. The six-argument overload does not, so
        // calls made directly to it leave them running.
        StopAllCoroutines();

        // Empty texts make DoZoom fall back to MENU_NAV_CONTINUE and MENU_NAV_BACK.
        ZoomCard(a_card, a_fromContainer, a_onUnzoom, string.Empty, a_onCancelZoom, string.Empty);
    }

    public void ZoomCard(Card a_card, CardContainer a_fromContainer, Action<Card> a_onUnzoom, string a_unZoomText,
                                            Action<Card> a_onCancelZoom, string a_cancelText)
    {
        StartCoroutine(DoZoom(a_card, a_fromContainer, a_onUnzoom, a_unZoomText, a_onCancelZoom, a_cancelText));
    }

    public void Unzoom()
    {
        StopAllCoroutines();
        StartCoroutine(DoUnzoom());
    }

    public void CancelZoom()
    {
        StopAllCoroutines();
        StartCoroutine(DoCancelZoom());
    }
    #endregion

    #region Private Functions
    private void CreatePanelLayout(Card a_card)
    {
        // Only one panel layout exists at a time. The old one is destroyed before a new one is
        // created under m_panelLayoutTransform.
        if (m_panelLayout != null)
        {
            UnityEngine.Object.Destroy(m_panelLayout.gameObject);
        }

        ZoomPanelLayout panel = null;
        // Encounter cards and their subclasses use the encounter layout prefab; all other cards
        // use the default prefab.
        if (typeof(EncounterCard).IsAssignableFrom(a_card.GetType()))
        {
            panel = m_encounterPanelLayoutPrefab;
        }
        else
        {
            panel = m_defaultPanelLayoutPrefab;
        }

        m_panelLayout = ObjectUtils.Instantiate(panel, m_panelLayoutTransform);
        m_panelLayout.Card = a_card;
    }

    private IEnumerator DoZoom(Card a_card, CardContainer a_fromContainer, Action<Card> a_onUnzoom, string a_onUnzoomText, Action<Card> a_onCancelZoom, string a_cancelText)
    {
        SelectContextText = string.IsNullOrEmpty(a_onUnzoomText) ? "MENU_NAV_CONTINUE" : a_onUnzoomText;
        CancelContextText = string.IsNullOrEmpty(a_cancelText) ? "MENU_NAV_BACK" : a_cancelText;
        m_onUnzoomAction = a_onUnzoom;
        m_onCancelZoomAction = a_onCancelZoom;
        // Without a callback, the click or cancel action is null, so that input does nothing on
        // the zoomed card.
        CardClickAction = m_onUnzoomAction == null ? (Action<Card>)null : (Card c) => { Unzoom(); };
        CardCancelAction = m_onCancelZoomAction == null ? (Action<Card>)null : (Card c) => { CancelZoom(); };

        CardManager.Instance.DealCard(a_fromContainer, this, a_card);

        // The zoomed card becomes the initial selection, and its group takes over input so
        // controls go straight to it.
        SelectableGroup.InitialSelection = a_card.Selectable;
        UISelectionManager.Instance.UnlockGroup();
        UISelectionManager.Instance.SetSelectableGroup(SelectableGroup, true, true);

        // Panels and tutorials wait until the card's deal animation has finished.
        yield return StartCoroutine(a_card.MotionController.WaitForAnimation());

        if (ShowLorePanel)
        {
            CreatePanelLayout(a_card);
            StartCoroutine(ShowPanel());
        }
        else if (ShowInfoPanel)
        {
            UIManager.Instance.ComparePanelManager.ShowNew(true, a_card);
        }

        // Outside the deck builder, an equipment card's traits are queued when their TraitInfo is
        // unseen and has a dialogue prefab. The queued tutorials then show one at a time.
        if (!(Game.Instance.ActiveGameState is GameState_DeckBuilder))
        {
            EquipmentCard card = a_card as EquipmentCard;
            if (card != null)
            {
                EquipmentTemplate[] traits = card.EquipmentPrefab.TraitTemplatePrefabs;
                if (traits != null)
                {
                    List<TraitInfo> tutorials = traits.Select(t => t.GetComponent<TraitInfo>()).ToList();
                    foreach (TraitInfo trait in tutorials)
                    {
                        if (!trait.Seen && trait.DialoguePrefab != null)
                        {
                            m_tutorialQueue.Add(trait);
                        }
                    }
                }
            }
            if (m_tutorialQueue.Count > 0)
            {
                CreateTutorial();
            }
        }
    }

    private void CreateTutorial()
    {
        TraitInfo trait = m_tutorialQueue[m_tutorialIndex];
        TraitTutorialDialogue traitDialogue = MenuManager.Instance.ShowDialogue(trait.DialoguePrefab) as TraitTutorialDialogue;
        // The dialogue's callback moves the queue on. The numbers passed are this tutorial's
        // 1-based position and the queue length, for example 1 and 3.
        traitDialogue.Setup(() => { NextTutorial(traitDialogue); }, m_tutorialIndex + 1, m_tutorialQueue.Count);
    }

    private void NextTutorial(Dialogue a_currentDialogue)
    {
        a_currentDialogue.PopSelf();
        // Each tutorial is marked Seen once it is closed, so a later zoom does not queue it again.
        m_tutorialQueue[m_tutorialIndex].Seen = true;
        if (m_tutorialIndex < m_tutorialQueue.Count - 1)
        {
            m_tutorialIndex++;
            CreateTutorial();
        }
        else
        {
            m_tutorialQueue.Clear();
            m_tutorialIndex = 0;
        }
    }
    private IEnumerator DoUnzoom()
    {
        if (ShowLorePanel)
        {
            yield return StartCoroutine(HidePanel());
        }
        else if (ShowInfoPanel)
        {
            UIManager.Instance.ComparePanelManager.ShowNew(false, null);
        }

        // Unzoom releases the selection lock whether or not a callback is set. DoCancelZoom
        // releases it only when a cancel callback exists.
        UISelectionManager.Instance.UnlockGroup();

        if (m_onUnzoomAction != null)
        {
            // The callback is copied and both fields are cleared before it runs. A callback that
            // starts a new zoom therefore keeps its new callbacks.
            Action<Card> action = m_onUnzoomAction;
            m_onUnzoomAction = null;
            m_onCancelZoomAction = null;
            action(TopCard);
        }
    }

    private IEnumerator DoCancelZoom()
    {
        if (ShowLorePanel)
        {
            yield return StartCoroutine(HidePanel());
        }
        else if (ShowInfoPanel)
        {
            UIManager.Instance.ComparePanelManager.ShowNew(false, null);
        }

        if (m_onCancelZoomAction != null)
        {
            UISelectionManager.Instance.UnlockGroup();

            Action<Card> action = m_onCancelZoomAction;
            m_onUnzoomAction = null;
            m_onCancelZoomAction = null;
            action(TopCard);
        }
    }

    private IEnumerator ShowPanel()
    {
        float duration = m_panelTween.Show();

        MotionController controller = GetComponent<MotionController>();
        // The container's motion is retargeted with (-180, 0, 0) over the panel tween's duration.
        // HidePanel retargets it with zero, so showing and hiding mirror each other.
        controller.SetTarget(transform.parent, new Vector3(-180, 0, 0),
                             transform.localRotation, Vector3.one,
                             transform.lossyScale, duration);

        yield return StartCoroutine(controller.WaitForAnimation());
    }

    private IEnumerator HidePanel()
    {
        float duration = m_panelTween.Hide();

        MotionController controller = GetComponent<MotionController>();
        controller.SetTarget(transform.parent, new Vector3(0, 0, 0),
                             transform.localRotation, Vector3.one,
                             transform.lossyScale, duration);

        yield return StartCoroutine(controller.WaitForAnimation());
    }

    public override void AddCard(Card a_card, int a_index, string a_flightPath)
    {
        // Darkening starts with the first card and ends in OnCardRemoved when the count drops to
        // zero, so stacked zooms share one darken.
        if (m_cards.Count == 0)
        {
            UIManager.Instance.Darken.Show();
        }

        base.AddCard(a_card, a_index, a_flightPath);

        // The view-card voice trigger is skipped only for encounter cards while an encounter is
        // running.
        if (!(a_card is EncounterCard) || Encounter.Instance == null)
        {
            Voice.Instance.PostTrigger(Voice.Trigger.ViewCard);
        }
    }

    protected override void OnCardRemoved(Card a_card)
    {
        base.OnCardRemoved(a_card);

        if (m_cards.Count == 0)
        {
            UIManager.Instance.Darken.Hide();
        }
    }
    #endregion
}
