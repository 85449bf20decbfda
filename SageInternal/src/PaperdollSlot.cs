/*
 * A card container slot on the equipment paperdoll. Selection, click and cancel from the inherited
 * selectable are forwarded to this slot's own events. Adding an equipment card first removes and
 * destroys any card of the same equipment type, except trinkets, and removing a modifier card
 * drops its modifier from the player's data. The icon turns white while this container or its
 * paperdoll camera container holds a card, and uses the empty colour otherwise.
 * CreatePaperdollCameraContainer builds that camera container at the slot's screen position under
 * the paperdoll camera, with two lights that Highlight switches.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class PaperdollSlot : CardContainer
{
    public delegate void OnSelectHandler(PaperdollSlot a_slot, bool a_selected);
    public delegate void OnClickHandler(PaperdollSlot a_slot);

    [SerializeField] private CardContainer m_cameraContainerPrefab;
    [SerializeField] private UISprite m_icon;
    [SerializeField] private UISprite m_selectedSprite;
    [SerializeField] private Light m_lightPrefab;
    [SerializeField] private Vector3 m_lightOffset;
    [SerializeField] private Color m_emptyColor;

    private InventoryCategoryData m_categoryData;
    private CardContainer m_paperdollCameraContainer;
    /// <summary>
    /// Lights made for this slot; Highlight toggles them, and CreatePaperdollCameraContainer
    /// destroys and rebuilds them.
    /// </summary>
    private List<Light> m_lights = new List<Light>();
                   
    public OnSelectHandler OnSelectEvent
    {
        get;
        set;
    }

    public OnClickHandler OnClickEvent
    {
        get;
        set;
    }

    public OnClickHandler OnCancelEvent
    {
        get;
        set;
    }

    public CardContainer PaperdollCameraContainer
    {
        get
        {
            return m_paperdollCameraContainer;
        }
    }

    /// <summary>
    /// Write-only: shows the selected sprite and switches every slot light together.
    /// </summary>
    public bool Highlight
    {
        set
        {
            m_selectedSprite.enabled = value;

            foreach (Light light in m_lights)
            {
                light.enabled = value;
            }
        }
    }

    public InventoryCategoryData CategoryData
    {
        get
        {
            return m_categoryData;
        }
        set
        {
            m_categoryData = value;
            // The icon sprite follows the category's Icon name.
            m_icon.spriteName = m_categoryData.Icon;
        }
    }

    protected override void Start()
    {
        base.Start();
        m_selectable.ClickAction = OnClicked;
        m_selectable.CancelAction = OnCancelled;

        // Fires OnSelectEvent with false, so listeners start in the deselected state.
        OnSelected(null, false);
        Highlight = false;
        m_icon.color = m_emptyColor;
    }

    protected override void OnSelected(UISelectable a_selectable, bool a_selected)
    {
        if (OnSelectEvent != null)
            OnSelectEvent(this, a_selected);
    }

    public override void AddCard(Card a_card, int a_index, string a_flightPath)
    {
        int adjustedIndex = a_index;

        // Only equipment cards are exclusive per type, and trinkets are exempt, so several
        // trinkets can share the slot.
        if (typeof(EquipmentCard).IsAssignableFrom(a_card.GetType()))
        {
            EquipmentCard newCard = a_card as EquipmentCard;
            Type newCardType = newCard.EquipmentType;

            if (newCardType != typeof(Trinket))
            {
                // Remove any existing equipment of this type
                for (int c = m_cards.Count - 1; c >= 0; --c)
                {
                    // Walks backwards so a removal doesn't shift the entries still to visit.
                    EquipmentCard equipmentCard = m_cards[c] as EquipmentCard;

                    if (equipmentCard != null)
                    {
                        if (equipmentCard.EquipmentType == newCardType)
                        {
                            // Goes through this class's RemoveCard override, which also refreshes
                            // the icon.
                            RemoveCard(equipmentCard);
                            Destroy(equipmentCard.gameObject);
                            // Removing a card before the target index shifts later cards down;
                            // e.g. index 3 with a same-type card at 1 inserts the new card at 2.
                            if (c < adjustedIndex)
                                adjustedIndex--;
                        }
                    }
                }
            }
        }

        base.AddCard(a_card, adjustedIndex, a_flightPath);
        RefreshIconColour();
    }

    public override void RemoveCard(Card a_card)
    {
        // Modifier cards with a prefab have their modifier dropped from the player's modifier data
        // before the card leaves.
        if (typeof(ModifierCard).IsAssignableFrom(a_card.GetType()))
        {
            ModifierCard modCard = a_card as ModifierCard;

            if (modCard.ModiferPrefab != null)
                Modifiers.Remove(Player.Instance.ModifiersData, modCard);
        }

        base.RemoveCard(a_card);
        RefreshIconColour();
    }

    private void OnClicked(UISelectable a_selectable)
    {
        if (OnClickEvent != null)
            OnClickEvent(this);
    }

    private void OnCancelled(UISelectable a_selectable)
    {
        if (OnCancelEvent != null)
            OnCancelEvent(this);
    }

    /// <summary>
    /// Maps an equipment type to the card in the matching inventory slot, checking assignability in
    /// the order Weapon, Shield, Armour, Helm, Gloves, Artifact. Returns null when the type matches
    /// none of these or that slot is empty.
    /// </summary>
    private Card GetEquipmentCard(Type a_type)
    {
        Inventory.Data inventoryData = Player.Instance.InventoryData;

        if (typeof(Weapon).IsAssignableFrom(a_type))
        {
            if (inventoryData.Weapon != null)
            {
                return inventoryData.Weapon.Card;
            }
        }
        else if (typeof(Shield).IsAssignableFrom(a_type))
        {
            if (inventoryData.Shield != null)
            {
                return inventoryData.Shield.Card;
            }
        }
        else if (typeof(Armour).IsAssignableFrom(a_type))
        {
            if (inventoryData.Armour != null)
            {
                return inventoryData.Armour.Card;
            }
        }
        else if (typeof(Helm).IsAssignableFrom(a_type))
        {
            if (inventoryData.Helm != null)
            {
                return inventoryData.Helm.Card;
            }
        }
        else if (typeof(Gloves).IsAssignableFrom(a_type))
        {
            if (inventoryData.Gloves != null)
            {
                return inventoryData.Gloves.Card;
            }
        }
        else if (typeof(Artifact).IsAssignableFrom(a_type))
        {
            if (inventoryData.Artifact != null)
            {
                return inventoryData.Artifact.Card;
            }
        }

        return null;
    }

    /// <summary>
    /// A trinket type yields a new list of every trinket entry's card; other types, or a null
    /// trinket list, give null.
    /// </summary>
    private List<Card> GetEquipmentCardList(Type a_type)
    {
        Inventory.Data inventoryData = Player.Instance.InventoryData;

        if (typeof(Trinket).IsAssignableFrom(a_type))
        {
            List<Trinket.Data> trinketDataList = inventoryData.Trinkets;

            if (trinketDataList != null)
            {
                List<Card> trinketCardList = trinketDataList.Select((t) => 
                {
                    return t.Card;
                }).Cast<Card>().ToList();
            
                return trinketCardList;
            }
        }

        return null;
    }

    #region Paperdoll
    private void RefreshIconColour()
    {
        // A slot counts as filled when either container holds a card; m_paperdollCameraContainer
        // is read here, so CreatePaperdollCameraContainer must have run first.
        if (m_cards.Count > 0 || m_paperdollCameraContainer.Cards.Count > 0)
        {
            m_icon.color = Color.white;
        }
        else
        {
            m_icon.color = m_emptyColor;
        }
    }

    public void CreatePaperdollCameraContainer(Transform a_backingLightTransform, Vector3 a_backingLightLocalPos)
    {
        // May be called again: earlier lights and the earlier container are destroyed before
        // rebuilding.
        foreach (Light light in m_lights)
        {
            Destroy(light.gameObject);
        }
        m_lights.Clear();

        if (m_paperdollCameraContainer != null)
        {
            Destroy(m_paperdollCameraContainer.gameObject);
        }

        m_paperdollCameraContainer = ObjectUtils.Instantiate<CardContainer>(m_cameraContainerPrefab, transform);

        // The container's viewport position under the 2D UI camera is reused in the paperdoll
        // camera one unit past its near clip plane. E.g. viewport (0.25, 0.6) places the container
        // at (0.25, 0.6) in the paperdoll view at depth nearClipPlane + 1.
        Vector3 vpPos = UIManager.Instance.Camera2D.camera.WorldToViewportPoint(m_paperdollCameraContainer.transform.position);
        Vector3 paperdollPos = UIManager.Instance.PaperdollCamera.ViewportToWorldPoint(new Vector3(vpPos.x, vpPos.y, UIManager.Instance.PaperdollCamera.nearClipPlane + 1.0f));

        // Parented to the paperdoll camera so it follows that camera; the world position is then
        // set to the projected point.
        m_paperdollCameraContainer.transform.parent = UIManager.Instance.PaperdollCamera.transform;
        m_paperdollCameraContainer.transform.position = paperdollPos;

        // Two lights from the same prefab: one offset on the card container and one at the given
        // backing position. Both start off until Highlight turns them on.
        Light cardLight = ObjectUtils.Instantiate<Light>(m_lightPrefab, m_paperdollCameraContainer.transform);
        cardLight.transform.localPosition = m_lightOffset;
        cardLight.enabled = false;
        m_lights.Add(cardLight);

        Light bgLight = ObjectUtils.Instantiate<Light>(m_lightPrefab, a_backingLightTransform);
        bgLight.transform.localPosition = a_backingLightLocalPos;
        bgLight.enabled = false;
        m_lights.Add(bgLight);

        // The icon refreshes as soon as a card starts arriving in the camera container.
        m_paperdollCameraContainer.OnCardAddedStart += OnCardAddedToCameraContainer;
    }

    private void OnCardAddedToCameraContainer(Card a_card)
    {
        RefreshIconColour();
    }

    #endregion
}
