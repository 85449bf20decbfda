/*
 * Tests whether the player's slot for m_equipmentType still holds starting or default equipment.
 * The slot passes when its current item's card Id matches a card in the checked list. It also
 * passes when the list has no card of that slot's class and the slot is empty. Each enabled list
 * is checked separately and either one passing is enough, so with both flags off the result is
 * false. The editor check always passes.
 */
using System.Linq;
using Domain.Model.Data;
using UnityEngine;

public class HasDefaultEquipmentChoiceCondition : ChoiceCondition
{
    [SerializeField] Equipment.EquipmentType m_equipmentType;
    [SerializeField] bool checkStartingEquipment = true, checkDefaultEquipment = true;


    protected override bool ProcessCondition()
    {
        var valid = false;

        if (checkStartingEquipment && Check(Player.Instance.StartingEquipment))
        {
            valid = true;
        }

        if (checkDefaultEquipment && Check(Player.Instance.DefaultEquipment))
        {
            valid = true;
        }

        return valid;
    }

    /// <summary>
    /// Every entry of a_cards is cast to EquipmentCard, so a non-equipment card in either array
    /// raises an InvalidCastException once the sequence is enumerated.
    /// </summary>
    private bool Check(Card[] a_cards)
    {
        var equipmentCards = a_cards.Cast<EquipmentCard>();
        var inventory = Player.Instance.InventoryData;

        switch (m_equipmentType)
        {
            case Equipment.EquipmentType.Weapon:
                var weapon = inventory.Weapon;
                // The expression parses as (no card of this class in the list and nothing
                // equipped) or (an equipped item whose card Id matches a listed card). The first
                // test uses exact type equality, so subclasses of Weapon are not counted there.
                // The later slot cases follow the same shape.
                return !equipmentCards.Any(c => c.EquipmentType == typeof(Weapon)) && weapon == null || equipmentCards.Any(c => weapon != null && weapon.Card != null && c.CardData.Id == inventory.Weapon.Card.CardData.Id);

            case Equipment.EquipmentType.Shield:
                var shield = inventory.Shield;
                return !equipmentCards.Any(c => c.EquipmentType == typeof(Shield)) && shield == null || equipmentCards.Any(c => shield != null && shield.Card != null && c.CardData.Id == inventory.Shield.Card.CardData.Id);

            case Equipment.EquipmentType.Armour:
                var armour = inventory.Armour;
                return !equipmentCards.Any(c => c.EquipmentType == typeof(Armour)) && armour == null || equipmentCards.Any(c => armour != null && armour.Card != null && c.CardData.Id == inventory.Armour.Card.CardData.Id);

            case Equipment.EquipmentType.Helm:
                var helm = inventory.Helm;
                return !equipmentCards.Any(c => c.EquipmentType == typeof(Helm)) && helm == null || equipmentCards.Any(c => helm != null && helm.Card != null && c.CardData.Id == inventory.Helm.Card.CardData.Id);

            case Equipment.EquipmentType.Gloves:
                var gloves = inventory.Gloves;
                return !equipmentCards.Any(c => c.EquipmentType == typeof(Gloves)) && gloves == null || equipmentCards.Any(c => gloves != null && gloves.Card != null && c.CardData.Id == inventory.Gloves.Card.CardData.Id);

            case Equipment.EquipmentType.Artifact:
                var artifact = inventory.Artifact;
                return !equipmentCards.Any(c => c.EquipmentType == typeof(Artifact)) && artifact == null || equipmentCards.Any(c => artifact != null && artifact.Card != null && c.CardData.Id == inventory.Artifact.Card.CardData.Id);

            case Equipment.EquipmentType.Trinket:
                // The player can hold several trinkets. With no trinket cards in the list and no
                // trinkets held the result is true; otherwise any held trinket matching a listed
                // card by Id is enough.
                if (!equipmentCards.Any(c => c.EquipmentType == typeof(Trinket)))
                {
                    if (inventory.Trinkets == null || inventory.Trinkets.Count == 0)
                    {
                        return true;
                    }
                }
                foreach (var trinket in inventory.Trinkets)
                {
                    if (equipmentCards.Any(c => trinket != null && trinket.Card != null && c.CardData.Id == trinket.Card.CardData.Id))
                    {
                        return true;
                    }
                }

                return false;

            default: return false;
        }
    }

    protected override bool EditorProcessCondition(ProfileData a_profile, CardManager a_cardManager)
    {
        return true;
    }
}
