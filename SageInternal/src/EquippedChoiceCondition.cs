/*
 * Tests whether the player's inventory has something in the slot named by m_type, with armour
 * optionally narrowed to one category through the ArmourCondition settings. The runtime check
 * reads Player.Instance.InventoryData directly. The editor check only asks whether the profile's
 * card set contains any equipment card of the matching class or a subclass. It therefore cannot
 * tell equipped items from owned ones, and it ignores the armour category.
 */
using System;
using Domain.Model.Data;
using UnityEngine;

/// <summary>
/// Returns true if the player has a piece of equipment equipped
/// of the associated <see cref="m_type"/>
/// </summary>
public class EquippedChoiceCondition : ChoiceCondition
{
    [SerializeField] Equipment.EquipmentType m_type;

    /// <summary>
    /// Serialized settings for the armour case; Category is compared only when SelectCategory is
    /// true.
    /// </summary>
    [Serializable]
    public class ArmourCondition
    {
        public Armour.Category Category;
        public bool SelectCategory;
    }

    /// <summary>
    /// Hidden from the default inspector and reachable through the Armour property, which can also
    /// replace it.
    /// </summary>
    [HideInInspector]
    [SerializeField] ArmourCondition m_armour;

    public Equipment.EquipmentType EquipmentType
    {
        get { return m_type; }
    }

    public ArmourCondition Armour
    {
        get { return m_armour; }
        set { m_armour = value; }
    }

    protected override bool ProcessCondition()
    {
        var inventory = Player.Instance.InventoryData;

        switch (m_type)
        {
            case Equipment.EquipmentType.Weapon:
                return inventory.Weapon != null;
            case Equipment.EquipmentType.Shield:
                return inventory.Shield != null;
            case Equipment.EquipmentType.Armour:
                // With SelectCategory false, any equipped armour passes. With it true, the
                // equipped armour's prefab category must equal Category, so armour of any other
                // category gives false.
                return inventory.Armour != null && (!m_armour.SelectCategory || inventory.Armour.Prefab.m_armourCategory == m_armour.Category);
            case Equipment.EquipmentType.Helm:
                return inventory.Helm != null;
            case Equipment.EquipmentType.Gloves:
                return inventory.Gloves != null;
            case Equipment.EquipmentType.Artifact:
                return inventory.Artifact != null;
            case Equipment.EquipmentType.Trinket:
                // Trinkets are a collection, so a null or empty list counts as nothing equipped.
                return inventory.Trinkets != null && inventory.Trinkets.Count > 0;
            // These two slot values never pass at runtime, and any value outside the listed cases
            // throws NotSupportedException.
            case Equipment.EquipmentType.Unused1:
            case Equipment.EquipmentType.Unused2:
                return false;
            default:
                throw new NotSupportedException();
        }
    }

    protected override bool EditorProcessCondition(ProfileData a_profile, CardManager a_cardManager)
    {
        switch (m_type)
        {
            case Equipment.EquipmentType.Weapon:
                return a_cardManager.GetCardsFromCardSetData<EquipmentCard>(a_profile.CardSetData, c => typeof(Weapon).IsAssignableFrom((c as EquipmentCard).EquipmentType)).Count > 0;
            case Equipment.EquipmentType.Shield:
                return a_cardManager.GetCardsFromCardSetData<EquipmentCard>(a_profile.CardSetData, c => typeof(Shield).IsAssignableFrom((c as EquipmentCard).EquipmentType)).Count > 0;
            case Equipment.EquipmentType.Armour:
                return a_cardManager.GetCardsFromCardSetData<EquipmentCard>(a_profile.CardSetData, c => typeof(Armour).IsAssignableFrom((c as EquipmentCard).EquipmentType)).Count > 0;
            case Equipment.EquipmentType.Helm:
                return a_cardManager.GetCardsFromCardSetData<EquipmentCard>(a_profile.CardSetData, c => typeof(Helm).IsAssignableFrom((c as EquipmentCard).EquipmentType)).Count > 0;
            case Equipment.EquipmentType.Gloves:
                return a_cardManager.GetCardsFromCardSetData<EquipmentCard>(a_profile.CardSetData, c => typeof(Gloves).IsAssignableFrom((c as EquipmentCard).EquipmentType)).Count > 0;
            case Equipment.EquipmentType.Artifact:
                return a_cardManager.GetCardsFromCardSetData<EquipmentCard>(a_profile.CardSetData, c => typeof(Artifact).IsAssignableFrom((c as EquipmentCard).EquipmentType)).Count > 0;
            case Equipment.EquipmentType.Trinket:
                return a_cardManager.GetCardsFromCardSetData<EquipmentCard>(a_profile.CardSetData, c => typeof(Trinket).IsAssignableFrom((c as EquipmentCard).EquipmentType)).Count > 0;
            // Unlike the runtime check, values not listed here return false instead of throwing.
            default:
                return false;
        }
    }
}
