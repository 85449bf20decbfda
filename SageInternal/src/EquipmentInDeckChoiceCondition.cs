/*
 * Tests whether an equipment card exists in the equipment deck or its refill container whose
 * equipment class is, or derives from, the class mapped from m_equipmentType. The editor variant
 * searches the profile's card set instead. Both fail when the mapping yields null.
 */
using System.Linq;
using Domain.Model.Data;
using UnityEngine;

/// <summary>
/// Returns true if the player has Equipment of the specified type in the deck.
/// </summary>
public class EquipmentInDeckChoiceCondition : ChoiceCondition
{
    [SerializeField] Equipment.EquipmentType m_equipmentType;

    protected override bool ProcessCondition()
    {
        var deckManager = DeckManager.Instance;

        return CheckContainer(deckManager.EquipmentDeck) || CheckContainer(deckManager.EquipmentDeck.RefillContainer);
    }

    protected override bool EditorProcessCondition(ProfileData a_profile, CardManager a_cardManager)
    {
        var equipmentType = Equipment.GetTypeFromEquipmentType(m_equipmentType);

        return equipmentType != null && a_cardManager.GetCardsFromCardSetData<EquipmentCard>(a_profile.CardSetData, c => equipmentType.IsAssignableFrom((c as EquipmentCard).EquipmentType)).Count > 0;
    }

    private bool CheckContainer(CardContainer a_container)
    {
        var equipmentType = Equipment.GetTypeFromEquipmentType(m_equipmentType);

        // The type test runs first, so the cast to EquipmentCard only happens on cards that are
        // equipment cards.
        return equipmentType != null && a_container.Cards.Any(c => typeof(EquipmentCard).IsAssignableFrom(c.GetType()) && equipmentType.IsAssignableFrom((c as EquipmentCard).EquipmentType));
    }
}
