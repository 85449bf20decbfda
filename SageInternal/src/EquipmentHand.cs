/*
 * Holds the player's equipped cards, with at most one card per equipment kind apart from
 * trinket-compatible types, and keeps the inventory in step. Adding a card applies its meta
 * modifiers and records it as equipped; removing it reverts both, unless BlockEquipmentChanges is
 * set. For combat, cards are dealt out to weapon, artifact and ring containers or to the shared
 * combat container, then recalled. Each combat camera and transform override runs the base step
 * for the shared container and then repeats it for the three extra containers. Lookups match by
 * assignable type, and SetLayout reorders the list first so rings and trinkets end up last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EquipmentHand : Hand
{
    [SerializeField]
    private CardContainer m_combatWeaponContainer;
    [SerializeField]
    private CardContainer m_combatArtifactContainer;
    [SerializeField]
    private CardContainer m_combatRingContainer;

    [SerializeField]
    private float m_replacementSellPercentage = 1f;
    public float ReplacementSellPercentage { get { return m_replacementSellPercentage; } }

    /// <summary>
    /// When true, cards still move in and out of the hand, but OnCardAdded and OnCardRemoved skip
    /// Equip and Unequip, so the modifiers and the inventory are left as they were. The property
    /// can only be set.
    /// </summary>
    private bool m_blockEquipmentChanges = false;
    public bool BlockEquipmentChanges   { set { m_blockEquipmentChanges = value; } }

    public override void SendToCombatContainer()
    {
        // The loop relies on DealCard taking the top card out of this hand on each pass. Every
        // card here must be an EquipmentCard for the cast to work. The IsAssignableFrom tests also
        // route subclasses of Weapon, Artifact and Trinket to their own containers.
        while (m_cards.Count > 0)
        {
            Type equipmentType = (TopCard as EquipmentCard).EquipmentType;
            CardContainer container = null;
            if (typeof(Weapon).IsAssignableFrom(equipmentType))
            {
                container = m_combatWeaponContainer;
            }
            else if (typeof(Artifact).IsAssignableFrom(equipmentType))
            {
                container = m_combatArtifactContainer;
            }
            else if (typeof(Trinket).IsAssignableFrom(equipmentType))
            {
                container = m_combatRingContainer;
            }
            else
            {
                container = m_combatContainer;
            }

            CardManager.Instance.DealCard(this, container);
        }

        // If a shield exists, it should be at the back of the container.
        Card shield = m_combatContainer.Cards.FirstOrDefault(c => (c as EquipmentCard).EquipmentType == typeof(Shield));
        // The shield is matched by exact type equality, so a subclass of Shield would not be sent
        // to the back.
        if (shield != null)
        {
            shield.Container.SendToBack(shield);
        }
    }

    public override void RecallFromCombatContainer()
    {
        // The base call empties the shared combat container first. The extra containers are then
        // emptied in weapon, artifact, ring order, which sets the order in which cards come back
        // into this hand.
        base.RecallFromCombatContainer();

        while (m_combatWeaponContainer.Cards.Count > 0)
        {
            CardManager.Instance.DealCard(m_combatWeaponContainer, this);
        }

        while (m_combatArtifactContainer.Cards.Count > 0)
        {
            CardManager.Instance.DealCard(m_combatArtifactContainer, this);
        }

        while (m_combatRingContainer.Cards.Count > 0)
        {
            CardManager.Instance.DealCard(m_combatRingContainer, this);
        }
    }

    public override void CacheCombatContainerTransforms()
    {
        base.CacheCombatContainerTransforms();

        m_combatWeaponContainer.CacheTransform();
        m_combatArtifactContainer.CacheTransform();
        m_combatRingContainer.CacheTransform();
    }

    public override void CreateCombatContainerGameCameraTransform()
    {
        base.CreateCombatContainerGameCameraTransform();

        m_combatWeaponContainer.CreateGameCameraTransform();
        m_combatArtifactContainer.CreateGameCameraTransform();
        m_combatRingContainer.CreateGameCameraTransform();
    }

    public override void DetachCombatContainerFromUICameraTransform()
    {
        base.DetachCombatContainerFromUICameraTransform();

        m_combatWeaponContainer.DetachFromUICameraTransform();
        m_combatArtifactContainer.DetachFromUICameraTransform();
        m_combatRingContainer.DetachFromUICameraTransform();
    }

    public override void MoveCombatContainerToGameCamera()
    {
        base.MoveCombatContainerToGameCamera();

        m_combatWeaponContainer.MoveToGameCamera();
        m_combatArtifactContainer.MoveToGameCamera();
        m_combatRingContainer.MoveToGameCamera();
    }

    public override void MoveCombatContainerToUICamera(Camera a_oldCamera)
    {
        base.MoveCombatContainerToUICamera(a_oldCamera);

        m_combatWeaponContainer.MoveToUICamera(a_oldCamera);
        m_combatArtifactContainer.MoveToUICamera(a_oldCamera);
        m_combatRingContainer.MoveToUICamera(a_oldCamera);
    }

    public override void RestoreCombatContainerTransform()
    {
        base.RestoreCombatContainerTransform();

        m_combatWeaponContainer.RestoreTransform();
        m_combatArtifactContainer.RestoreTransform();
        m_combatRingContainer.RestoreTransform();
    }

    public override void AttachCombatContainerToGameCameraTransform()
    {
        base.AttachCombatContainerToGameCameraTransform();

        m_combatWeaponContainer.AttachToGameCameraTransform();
        m_combatArtifactContainer.AttachToGameCameraTransform();
        m_combatRingContainer.AttachToGameCameraTransform();
    }

    public override void DestroyCombatContainerGameCameraTransform()
    {
        base.DestroyCombatContainerGameCameraTransform();

        m_combatWeaponContainer.DestroyGameCameraTransform();
        m_combatArtifactContainer.DestroyGameCameraTransform();
        m_combatRingContainer.DestroyGameCameraTransform();
    }

    public override void DetachCombatContainerFromGameCameraTransform()
    {
        base.DetachCombatContainerFromGameCameraTransform();

        m_combatWeaponContainer.DetachFromGameCameraTransform();
        m_combatArtifactContainer.DetachFromGameCameraTransform();
        m_combatRingContainer.DetachFromGameCameraTransform();
    }

    public void Init()
    {
        // Builds new cards into this hand from the ids of the player's starting equipment, and
        // starting reserve cards into the reserve deck. Each CardData is built from the id alone.
        foreach (Card startingEquipment in Player.Instance.StartingEquipment)
        {
            CardManager.Instance.BuildCard(new Domain.Model.Data.CardData(startingEquipment.CardData.Id), this, true);
        }

        foreach (Card startingReserve in Player.Instance.StartingReserve)
        {
            CardManager.Instance.BuildCard(new Domain.Model.Data.CardData(startingReserve.CardData.Id), DeckManager.Instance.ReserveDeck, true);
        }
    }

    public void Equip(EquipmentCard a_card)
    {
        // Equip does not check whether the card is already equipped, so a second call runs Apply
        // again. Unequip guards with IsEquipped, so nothing is reverted for a card the inventory
        // does not list.
        IEnumerable<MetaModifier> metaModifiers = a_card.MetaModifiers;
        foreach (MetaModifier metaModifier in metaModifiers)
        {
            metaModifier.Apply();
        }

        Inventory.Equip(Player.Instance.InventoryData, a_card);
    }

    public void Unequip(EquipmentCard a_card)
    {
        if (Inventory.IsEquipped(Player.Instance.InventoryData, a_card))
        {
            IEnumerable<MetaModifier> metaModifiers = a_card.MetaModifiers;
            foreach (MetaModifier metaModifier in metaModifiers)
            {
                metaModifier.Revert();
            }

            Inventory.Unequip(Player.Instance.InventoryData, a_card);
        }
    }

    public override void AddCard(Card a_card, int a_index, string a_flightPath)
    {
        // Enforces one card per kind. Adding a second Weapon while one is held throws before the
        // base add, so the hand is unchanged. Types that GetExistingCard exempts, such as Trinket,
        // skip this check.
        EquipmentCard equipmentCard = a_card as EquipmentCard;
        if (GetExistingCard(equipmentCard.EquipmentType) != null)
        { throw new InvalidOperationException("Equipment of this type is already present - " + equipmentCard.EquipmentType.FullName + ": " + equipmentCard.gameObject.name); }

        base.AddCard(a_card, a_index, a_flightPath);
    }

    protected override void OnCardAdded(Card a_card)
    {
        base.OnCardAdded(a_card);

        if (!m_blockEquipmentChanges)
        {
            Equip(a_card as EquipmentCard);
        }
    }

    protected override void OnCardRemoved(Card a_card)
    {
        base.OnCardRemoved(a_card);

        if (!m_blockEquipmentChanges)
        {
            Unequip(a_card as EquipmentCard);
        }
    }

    /// <summary>
    /// Returns the first card in list order whose type is T or a subclass of it, or null if there
    /// is none. A broad T such as Equipment matches any card.
    /// </summary>
    public EquipmentCard GetCard<T>() where T : Equipment
    {
        return GetCard(typeof(T));
    }

    public EquipmentCard GetCard(Type a_equipmentType)
    {
        foreach (Card card in m_cards)
        {
            EquipmentCard equipmentCard = card as EquipmentCard;
            if (a_equipmentType.IsAssignableFrom(equipmentCard.EquipmentType))
            {
                return equipmentCard;
            }
        }

        return null;
    }

    public EquipmentCard GetCard(Equipment.EquipmentType a_equipmentType)
    {
        EquipmentCard equipmentCard = null;
        // Maps each listed enum value to its class lookup; a value with no case returns null.
        switch (a_equipmentType)
        {
            case Equipment.EquipmentType.Weapon:
                equipmentCard = GetCard<Weapon>();
                break;
            case Equipment.EquipmentType.Shield:
                equipmentCard = GetCard<Shield>();
                break;
            case Equipment.EquipmentType.Armour:
                equipmentCard = GetCard<Armour>();
                break;
            case Equipment.EquipmentType.Helm:
                equipmentCard = GetCard<Helm>();
                break;
            case Equipment.EquipmentType.Gloves:
                equipmentCard = GetCard<Gloves>();
                break;
            case Equipment.EquipmentType.Artifact:
                equipmentCard = GetCard<Artifact>();
                break;
            case Equipment.EquipmentType.Trinket:
                equipmentCard = GetCard<Trinket>();
                break;
        }

        return equipmentCard;
    }

    public override void SetLayout(CardContainerLayout a_layoutPrefab, bool a_repositionCards)
    {
        // Reorders first so the base layout computes positions from the new order.
        OrderCards();
        base.SetLayout(a_layoutPrefab, a_repositionCards);
    }

    private void OrderCards()
    {
        // Each call moves the first matching card to the tail. After the sequence, unmatched cards
        // stay at the front and the moved ones follow in call order. Only one card per type is
        // moved here.
        OrderCard<Weapon>();
        OrderCard<Armour>();
        OrderCard<Shield>();
        OrderCard<Helm>();
        OrderCard<Gloves>();
        OrderCard<Artifact>();
        OrderCard<Amulet>();

        // Exclude trinkets - should always be kept at the end of the card list.
        Card[] rings = m_cards.Where(c => c is EquipmentCard && (c as EquipmentCard).EquipmentType == typeof(Ring)).ToArray();
        // The matches were copied with ToArray because OrderCard edits m_cards, and enumerating
        // the lazy query while editing the list would throw.
        foreach (Card ring in rings)
        {
            OrderCard(ring);
        }

        // Cards whose type is exactly Trinket are moved after the rings, so they end up last of
        // all.
        Card[] trinkets = m_cards.Where(c => c is EquipmentCard && (c as EquipmentCard).EquipmentType == typeof(Trinket)).ToArray();
        foreach (Card trinket in trinkets)
        {
            OrderCard(trinket);
        }
    }

    private void OrderCard<T>() where T : Equipment
    {
        EquipmentCard card = GetCard<T>();
        if (card != null)
        {
            OrderCard(card);
        }
    }

    /// <summary>
    /// Moves the card to the tail; the list keeps its count.
    /// </summary>
    private void OrderCard(Card a_card)
    {
        m_cards.Remove(a_card);
        m_cards.Add(a_card);
    }

    /// <summary>
    /// The test checks whether Trinket can be assigned to the requested type. It therefore returns
    /// null for Trinket itself and for any base type of Trinket, which turns off the duplicate
    /// check in AddCard for those requests.
    /// </summary>
    public Card GetExistingCard(Type a_equipmentType)
    {
        // Special case for trinkets, which can be multiple and are always kept at the tail of the equipment list.
        if (a_equipmentType.IsAssignableFrom(typeof(Trinket)))
        { return null; }
        else
        { return GetCard(a_equipmentType); }
    }
}
