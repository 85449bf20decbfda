/*
 * Defines the abstract base for a card object. It keeps serialized card content and builds a
 * visual template child from a 2D or 3D prefab. It relays selection, click and cancel events from
 * a UISelectableItem to per-card callbacks, firing named effects on the template. Most members
 * read m_cardTemplate, so Build must run before them. Containers call AddedToContainer and
 * RemovedFromContainer as the card moves, and each removal is written to a bounded history that
 * Back uses to deal the card to an earlier container. A static list tracks cards whose Activate
 * call is in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class Card : MonoBehaviour
{
    [SerializeField]
    private string m_title;
    [SerializeField]
    private Domain.Model.Data.CardData m_cardData;
    [SerializeField]
    private string m_description;
    [SerializeField]
    private string m_lore;
    [SerializeField]
    private int m_maxContainerHistoryLength = 10;
    [SerializeField]
    private string m_pinnedTip = "DECK_BUILDER_PINNED_CARD";
    [SerializeField]
    private int m_value;
    [SerializeField]
    private Material m_cardArt;
    [SerializeField]
    private Material m_border;
    [SerializeField]
    private CardTemplate m_cardTemplatePrefab;
    [SerializeField]
    private CardTemplate m_cardTemplate2DPrefab;
    [SerializeField]
    private List<MetaModifier> m_metaModifiers;
    [SerializeField]
    private List<EncounterEventResult> m_eventResults;
    [SerializeField]
    private Material m_dealersMark;

    /// <summary>
    /// Shared by every card. Activate invokes it while the card is on m_cardActivateStack.
    /// </summary>
    private static OnCardActivatedHandler m_onCardActivated;
    private List<ContainerHistory> m_containerHistory = new List<ContainerHistory>();
    protected CardTemplate m_cardTemplate;
    private MotionController m_motionController;
    private OnCardSelectedHandler m_onCardSelected;
    private OnCardMouseOverHandler m_onCardMouseOver;
    private OnCardShownHandler m_onCardShown;
    private UISelectableItem m_selectable;
    private Vector3 m_cachedPosition;
    private Quaternion m_cachedRotation;
    private CardContainer m_container;
    private bool m_flipped;
    private Action<Card> m_clickAction;
    private Action<Card> m_cancelAction;
    private Transform m_attributes;
    private int? m_encounterIndex;
    /// <summary>
    /// When set, OnSelected keeps the template unhighlighted even while the selectable reports
    /// selection.
    /// </summary>
    private bool m_hideSelection;
    private bool m_instantiatedOnDemand;

    /// <summary>
    /// Cards whose Activate is running, in call order. A nested activation is appended on top, so
    /// ActivatedCard yields the innermost. LastOrDefault gives null when nothing is active.
    /// </summary>
    private static List<Card> m_cardActivateStack = new List<Card>();
    public static Card ActivatedCard
    {
        get { return m_cardActivateStack.LastOrDefault(); }
    }

    public static OnCardActivatedHandler OnCardActivated
    {
        get { return m_onCardActivated; }
        set { m_onCardActivated = value; }
    }
    public Domain.Model.Data.CardData CardData
    {
        get { return m_cardData; }
        set { m_cardData = value; }
    }

    public string Title
    {
        get { return m_title; }
        set { m_title = value; }
    }
    public virtual string Description
    {
        get { return m_description; }
        set { m_description = value; }
    }
    public virtual string LocalisedDescription
    {
        // Passes Description through the GetString string extension; subclasses may override it.
        get { return Description.GetString(); }
    }
    public virtual string StatName
    {
        get { return string.Empty; }
    }
    public virtual string Stat
    {
        get { return string.Empty; }
    }
    public virtual string StatValueString
    {
        // Passes Stat to GetString on StatName. With the base implementations both are empty
        // strings.
        get { return StatName.GetString(Stat); }
    }
    public virtual string ValueString
    {
        get { return string.Empty; }
    }
    public string Lore
    {
        get { return m_lore; }
        set { m_lore = value; }
    }
    public int Difficulty
    {
        // Reads and writes through m_cardData, so assigning CardData or rebuilding changes which
        // object holds the difficulty.
        get { return m_cardData.Difficulty; }
        set { m_cardData.Difficulty = value; }
    }
    public int Value
    {
        get { return m_value; }
    }
    public Material CardArt
    {
        get { return m_cardArt; }
        set { m_cardArt = value; }
    }
    public Material Border
    {
        get { return m_border; }
        set { m_border = value; }
    }
    public CardTemplate CardTemplatePrefab
    {
        get { return m_cardTemplatePrefab; }
        set { m_cardTemplatePrefab = value; }
    }
    public CardTemplate CardTemplate2DPrefab
    {
        get { return m_cardTemplate2DPrefab; }
        set { m_cardTemplate2DPrefab = value; }
    }
    public CardTemplate CardTemplate
    {
        get { return m_cardTemplate; }
    }
    public UISelectableItem Selectable
    {
        get { return m_selectable; }
    }
    public OnCardSelectedHandler OnCardSelected
    {
        get { return m_onCardSelected; }
        set { m_onCardSelected = value; }
    }
    public OnCardMouseOverHandler OnCardMouseOver
    {
        get { return m_onCardMouseOver; }
        set { m_onCardMouseOver = value; }
    }
    public OnCardShownHandler OnCardShown
    {
        get { return m_onCardShown; }
        set { m_onCardShown = value; }
    }
    public MotionController MotionController
    {
        get { return m_motionController; }
    }
    public CardContainer Container
    {
        get { return m_container; }
    }
    public Vector3 Size
    {
        // Taken from the template's box collider, so it is only available after Build.
        get { return BoxCollider.size; }
    }
    private global::Modifiers.Data m_modifiers = new global::Modifiers.Data();
    public global::Modifiers.Data Modifiers
    {
        get { return m_modifiers; }
    }

    public List<MetaModifier> MetaModifiers
    {
        get { return m_metaModifiers; }
        set { m_metaModifiers = value; }
    }
    public List<EncounterEventResult> EventResults
    {
        get { return m_eventResults; }
        set { m_eventResults = value; }
    }
    public bool Flipped
    {
        get { return m_flipped; }
        set { m_flipped = value; }
    }
    public virtual CardType CardType
    {
        get { return CardType.Generic; }
    }
    public bool Seen
    {
        // Asks the player's card set, which matches by card id rather than this instance's own
        // data.
        get { return Player.Instance.CardSet.HasSeenCard(this); }
    }
    public virtual bool UseMetaModifiers
    {
        get { return false; }
    }
    public virtual bool UseEventResults
    {
        get { return false; }
    }
    public List<ContainerHistory> History
    {
        get { return m_containerHistory; }
    }
    public string PinnedTip
    {
        get { return m_pinnedTip; }
        set { m_pinnedTip = value; }
    }
    public Material DealersMark
    {
        get { return m_dealersMark; }
        set { m_dealersMark = value; }
    }
    public bool InstantiatedOnDemand
    {
        get { return m_instantiatedOnDemand; }
        set { m_instantiatedOnDemand = value; }
    }
    public bool ShowDealersMark
    {
        // Write-only. true puts m_dealersMark on the template and false clears it; it needs a
        // built template.
        set { m_cardTemplate.DealersMark = value ? m_dealersMark : null; }
    }
    /// <summary>
    /// Newest history entry, or null when no removal has been recorded yet.
    /// </summary>
    public ContainerHistory LastContainer
    {
        get
        {
            if (m_containerHistory.Count > 0)
            {
                ContainerHistory history = m_containerHistory[m_containerHistory.Count - 1];
                return history;
            }
            return null;
        }
    }

    public Action<Card> ClickAction
    {
        get { return m_clickAction; }
        set
        {
            // The selectable gets a click handler only while an action is set, so clearing the
            // action also stops the "click" effect from firing. m_selectable is assigned in Awake,
            // so this setter needs Awake to have run.
            m_clickAction = value;
            if (m_clickAction != null)
            {
                m_selectable.ClickAction = OnSelectableClicked;
            }
            else
            {
                m_selectable.ClickAction = null;
            }
        }
    }

    public Action<Card> CancelAction
    {
        get { return m_cancelAction; }
        set
        {
            // Same pattern as ClickAction: with no action the selectable has no cancel handler and
            // the "cancel" effect never fires.
            m_cancelAction = value;
            if (m_cancelAction != null)
            {
                m_selectable.CancelAction = OnSelectableCancelled;
            }
            else
            {
                m_selectable.CancelAction = null;
            }
        }
    }

    public BoxCollider BoxCollider
    {
        // The as cast gives null when the template's collider is not a BoxCollider; Size depends
        // on this.
        get { return m_cardTemplate.collider as BoxCollider; }
    }

    public bool HideSelection
    {
        set
        {
            m_hideSelection = value;
            // Turning it on clears any highlight already shown. Turning it off restores nothing
            // until the next selection event.
            if (m_hideSelection)
            {
                m_cardTemplate.Selected = false;
            }
        }
    }

    public bool CanBuy(float a_costMultiplier)
    {
        // A negative value marks a card that cannot be bought. The price is value times the
        // multiplier, rounded up: value 15 with multiplier 1.5 gives 22.5, so 23 gold is needed.
        return m_value >= 0 && Player.Instance.Gold >= (int)Mathf.CeilToInt(m_value * a_costMultiplier);
    }

    public bool CanSell()
    {
        // Only positive values sell. A zero-value card passes CanBuy with any gold amount but
        // cannot be sold.
        return m_value > 0;
    }

    protected virtual void Awake()
    {
        m_motionController = GetComponent<MotionController>();
        // A UISelectableItem is added when absent, so the action setters, OnDestroy and the
        // OnSelected hookup always have one to use.
        m_selectable = GetComponent<UISelectableItem>();
        if (m_selectable == null)
        {
            m_selectable = gameObject.AddComponent<UISelectableItem>();
        }
        m_selectable.OnSelectEvent += OnSelected;

        // DestroyImmediate removes any rigidbody before Awake returns rather than at the end of
        // the frame.
        if (rigidbody != null)
        {
            DestroyImmediate(rigidbody);
        }
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnDestroy()
    {
        m_selectable.OnSelectEvent -= OnSelected;
    }

    protected virtual void OnEnable()
    {
        // Re-shows the template on re-enable unless the current container hides its cards. Before
        // the first Build there is no template and nothing happens.
        if (m_cardTemplate != null)
        {
            if (Container == null || !Container.HideCards)
            {
                Show();
            }
        }
    }

    public virtual void Build(Domain.Model.Data.CardData a_cardData, bool a_use2D)
    {
        // Any earlier template is destroyed first, so Build can be called again to rebuild a card.
        if (m_cardTemplate != null)
        {
            GameObject.Destroy(m_cardTemplate.gameObject);
        }
        // Cards made by CardSet arrive inactive. Activating the object here runs Awake on first
        // activation, which fills m_motionController before the next line uses it.
        gameObject.SetActive(true);
        enabled = true;
        MotionController.enabled = true;
        m_cardData = a_cardData;

        // Chooses the 2D or 3D prefab and passes this transform to Model.Create. The as cast
        // leaves null if the result is not a CardTemplate.
        m_cardTemplate = (a_use2D ? Model.Create(m_cardTemplate2DPrefab, transform) : Model.Create(m_cardTemplatePrefab, transform)) as CardTemplate;
        m_cardTemplate.transform.localPosition = Vector3.zero;
        m_cardTemplate.transform.localRotation = Quaternion.identity;
        // The template prefab must carry a ColliderProxy; this card's GameObject is subscribed to
        // it.
        m_cardTemplate.GetComponent<ColliderProxy>().Subscribe(gameObject);

        m_cardTemplate.Art = m_cardArt;
        m_cardTemplate.Border = m_border;
        // Back art comes from CardManager per card, not from a serialized field.
        m_cardTemplate.BackArt = CardManager.Instance.GetBackMaterial(this);
        m_cardTemplate.Title = m_title;

        // Applies the dealer's mark from the incoming data, after m_cardTemplate has been
        // replaced.
        ShowDealersMark = a_cardData.DealersMark;

        // Puts this object and its children on the template prefab's layer.
        NGUITools.SetLayer(gameObject, m_cardTemplate.gameObject.layer);
    }

    public virtual void AddedToContainer(CardContainer a_container)
    {
        m_container = a_container;
        // Runs after m_container is set, so the container is already current when the add effect
        // fires.
        EffectTrigger(a_container.CardAddedEffect);
    }

    public void EffectTrigger(string effect)
    {
        // Null or empty names are skipped, so a container with no effect configured triggers
        // nothing.
        if (!string.IsNullOrEmpty(effect))
        {
            m_cardTemplate.EffectSet.Trigger(effect, m_cardTemplate);
        }
    }

    public void RemovedFromContainer(CardContainer a_container, int a_index)
    {
        // Reads the stored m_container for the effect and the history entry, then clears it.
        // Container reads null until the next AddedToContainer.
        EffectTrigger(m_container.CardRemovedEffect);
        AddToContainerHistory(m_container, a_index);
        m_container = null;
    }

    public virtual void Activate()
    {
        // While the handler runs, ActivatedCard returns this card. Remove takes it off the list
        // afterwards.
        m_cardActivateStack.Add(this);

        // Marks every card with this id in the player's set as seen before any handler runs.
        Player.Instance.CardSet.SeeCard(this);
        Voice.Instance.PostTrigger(Voice.Trigger.ActivateCard);

        if (m_onCardActivated != null)
        {
            m_onCardActivated.Invoke(this);
        }

        m_cardActivateStack.Remove(this);
    }

    public virtual void ZoomActivate(Action<Card> a_unZoom, Action<Card> a_cancelZoom)
    {
        // The base card un-zooms at once; a_cancelZoom is never called here.
        a_unZoom(this);
    }

    public void Show()
    {
        m_cardTemplate.gameObject.SetActive(true);
    }

    public void Hide()
    {
        m_cardTemplate.gameObject.SetActive(false);
    }

    /// <summary>
    /// A single slot in world space, so each call overwrites the pose saved by the previous one.
    /// </summary>
    public void CacheTransform()
    {
        m_cachedPosition = transform.position;
        m_cachedRotation = transform.rotation;
    }

    public void RestoreTransform()
    {
        transform.position = m_cachedPosition;
        transform.rotation = m_cachedRotation;
    }

    /// <summary>
    /// Engine mouse callback. It forwards to m_onCardMouseOver only when a handler is set.
    /// </summary>
    void OnMouseOver()
    {
        if (m_onCardMouseOver != null)
        {
            m_onCardMouseOver(this);
        }
    }

    void OnSelected(UISelectable a_selectable, bool a_selected)
    {
        // The highlight needs both selection and HideSelection off. The callback and the "select"
        // effect still fire when the highlight is hidden.
        m_cardTemplate.Selected = a_selected && !m_hideSelection;
        if (m_onCardSelected != null)
        {
            m_onCardSelected(this, a_selected);
        }

        if (a_selected)
        {
            EffectTrigger("select");
        }
    }

    /// <summary>
    /// Runs the card's action first, then the "click" effect on the template.
    /// </summary>
    void OnSelectableClicked(UISelectable a_selectable)
    {
        if (m_clickAction != null)
        {
            m_clickAction(this);
        }

        EffectTrigger("click");
    }

    void OnSelectableCancelled(UISelectable a_selectable)
    {
        if (m_cancelAction != null)
        {
            m_cancelAction(this);
        }

        EffectTrigger("cancel");
    }

    public static Transform CreateWorldCardEffects(Transform a_prefab, Transform a_parent)
    {
        Transform playerEffectsTransform = ObjectUtils.Instantiate(a_prefab, a_parent);
        Vector3 pos = playerEffectsTransform.transform.localPosition;
        Vector3 scale = a_parent.lossyScale;
        // Divides the prefab's local offset by the parent's world scale, so the offset keeps its
        // world size. An x offset of 1 under a parent scaled 0.5 becomes 2 locally, still 1 in
        // world units.
        playerEffectsTransform.transform.localPosition = new Vector3(pos.x * 1 / scale.x, pos.y * 1 / scale.y, pos.z * 1 / scale.z);
        return playerEffectsTransform;
    }

    protected static Light CreateWorldCardLight(Light a_prefab, Transform a_parent)
    {
        Light cardLight = ObjectUtils.Instantiate(a_prefab, a_parent);
        return cardLight;
    }

    protected static CardContainer CreateWorldCardContainer(CardContainer a_for, Transform a_at, float a_speed, string a_flightPath, CardContainerLayout a_layout)
    {
        // Starts from a_for's world scale. If a_for sits under a CameraRelative, that scale is
        // divided by its distance: scale 0.2 at distance 10 becomes 0.02.
        Vector3 scale = a_for.transform.lossyScale;
        CameraRelative cameraRelative = ObjectUtils.GetParent<CameraRelative>(a_for.transform);
        if (cameraRelative != null)
        {
            float oneOverdistance = 1.0f / cameraRelative.Distance;
            scale = new Vector3(scale.x * oneOverdistance, scale.y * oneOverdistance, scale.z * oneOverdistance);
        }

        GameObject cardContainerObj = new GameObject("World Card Container");
        CardContainer cardContainer = cardContainerObj.AddComponent<CardContainer>();
        // The new container sits at a_at's origin, flipped 180 degrees about X, with the computed
        // scale and the given deal speed, flight path and layout.
        cardContainer.transform.parent = a_at;
        cardContainer.transform.localPosition = Vector3.zero;
        cardContainer.transform.localRotation = Quaternion.Euler(180f, 0f, 0f);
        cardContainer.transform.localScale = scale;
        cardContainer.AddCardDuration = a_speed;
        cardContainer.CardPositionFlightPath = a_flightPath;
        cardContainer.SetLayout(a_layout, true);
        return cardContainer;
    }

    public MetaModifier AttachMetaModifer(Type a_modifierType)
    {
        // Finds or creates the shared "Attributes" child once and caches it in m_attributes;
        // AttachEventResult uses the same child.
        if (m_attributes == null)
        {
            m_attributes = transform.FindChild("Attributes");
            if (m_attributes == null)
            {
                GameObject attributeObj = new GameObject();
                attributeObj.name = "Attributes";
                attributeObj.transform.parent = transform;
                attributeObj.transform.localPosition = Vector3.zero;
                m_attributes = attributeObj.transform;
            }
        }

        GameObject obj = new GameObject();
        obj.name = a_modifierType.FullName;
        obj.transform.parent = m_attributes;
        obj.transform.localPosition = Vector3.zero;

        // Each modifier gets its own child object named after its type. a_modifierType must be a
        // MetaModifier component type, and the result is also recorded in m_metaModifiers.
        MetaModifier modifer = obj.AddComponent(a_modifierType) as MetaModifier;
        m_metaModifiers.Add(modifer);
        return modifer;
    }

    public EncounterEventResult AttachEventResult(Type a_eventResultType)
    {
        if (m_attributes == null)
        {
            m_attributes = transform.FindChild("Attributes");
            if (m_attributes == null)
            {
                GameObject attributeObj = new GameObject();
                attributeObj.name = "Attributes";
                attributeObj.transform.parent = transform;
                attributeObj.transform.localPosition = Vector3.zero;
                m_attributes = attributeObj.transform;
            }
        }

        GameObject obj = new GameObject();
        obj.name = a_eventResultType.FullName;
        obj.transform.parent = m_attributes;
        obj.transform.localPosition = Vector3.zero;

        // Mirrors AttachMetaModifer, recording the result in m_eventResults instead.
        // a_eventResultType must be an EncounterEventResult component type.
        EncounterEventResult result = obj.AddComponent(a_eventResultType) as EncounterEventResult;
        m_eventResults.Add(result);
        return result;
    }

    public void AddToContainerHistory(CardContainer a_container, int a_index)
    {
        // Entries are appended newest-last, so LastContainer and Back read from the end of the
        // list.
        m_containerHistory.Add(new ContainerHistory()
        {
            Container = a_container,
            Index = a_index
        });  
        if(m_containerHistory.Count > m_maxContainerHistoryLength)
        {
            m_containerHistory.RemoveAt(0);
        }
    }

    public bool WasLastContainer(CardContainer a_container)
    {
        // false when the history is empty.
        if (LastContainer != null)
        {
            return LastContainer.Container == a_container;
        }
        return false;
    }

    public void Back(CardContainer a_container = null, bool a_insert = false)
    {
        if (m_containerHistory.Count > 0)
        {
            ContainerHistory container = m_containerHistory[m_containerHistory.Count - 1];
            // Without a container the newest entry is taken. With one, the newest entry for that
            // container is taken; a_container must appear in the history, since Last throws when
            // nothing matches.
            if (a_container == null)
            {
                m_containerHistory.RemoveAt(m_containerHistory.Count - 1);
            }
            else
            {
                container = m_containerHistory.Last(h => h.Container == a_container);
                m_containerHistory.Remove(container);
            }

            CardContainer topContainer = container.Container;
            // The card is dealt from its current container to the recorded one. With a_insert it
            // goes to the index it held there.
            if (a_insert)
            {
                CardManager.Instance.DealCard(m_container, topContainer, this, container.Index);
            }
            else
            {
                CardManager.Instance.DealCard(m_container, topContainer, this);
            }
            m_containerHistory.RemoveAt(m_containerHistory.Count - 1);
        }
    }

    public void PlayAnimation(string a_animation)
    {
        m_cardTemplate.Animation.Play(a_animation);
    }

    public void PlayShowEffects()
    {
        if (m_onCardShown != null)
        {
            m_onCardShown(this);
        }

        // Unlike EffectTrigger, this checks the template and its EffectSet for null, so before
        // Build only the shown callback fires.
        if (this.CardTemplate != null && this.CardTemplate.EffectSet != null)
        {
            this.CardTemplate.EffectSet.Trigger("show", this.CardTemplate);
        }
    }

    public IEnumerator InitializeRoutine(int a_difficulty)
    {
        // The new CardData built from m_cardData gets a fresh GUID and the given difficulty; Build
        // then stores it as m_cardData and builds the 3D template.
        Domain.Model.Data.CardData cardData = new Domain.Model.Data.CardData(m_cardData);
        cardData.InstanceId = Guid.NewGuid().ToString();
        cardData.Difficulty = a_difficulty;
        Build(cardData, false);
        // Yields one frame after building, so a coroutine caller resumes on the next frame.
        yield return null;
    }

    public IEnumerator Burn()
    {
        // Fires "burn_start", waits for the template's FadeOut coroutine to finish, then fires
        // "burn_stop". It needs a built template.
        CardTemplate.EffectSet.Trigger("burn_start", CardTemplate);
        yield return StartCoroutine(CardTemplate.FadeOut());
        CardTemplate.EffectSet.Trigger("burn_stop", CardTemplate);
    }

    [Serializable]
    public class ContainerHistory
    {
        public CardContainer Container;
        public int Index;
    }

    public static void ShowCard(ICombatEffectContainer a_container)
    {
        // Asks Equipment first, then Modifier, to show the card for the given combat effect
        // container.
        Equipment.ShowCard(a_container);
        Modifier.ShowCard(a_container);
    }

    public delegate void OnCardActivatedHandler(Card a_card);
    public delegate void OnCardMouseOverHandler(Card a_card);
    public delegate void OnCardSelectedHandler(Card a_card, bool a_selected);
    public delegate void OnCardShownHandler(Card a_card);
}
