/*
 * Raises max health by a fixed offset when an equipment card of a listed type arrives in the
 * player's equipment hand or reserve deck straight from the zoom container.
 */
using System;
using UnityEngine;

public class PlayerMaxHealthPickupEquipmentMetaModifier : MetaModifier
{
    [SerializeField]
    private Equipment.EquipmentType[] m_equipmentTypes;

    [SerializeField]
    private float m_maxHealth;

    public override void Apply()
    {
        DeckManager.Instance.PlayerEquipmentHand.OnCardAddedEvent += OnCardAdded;
        DeckManager.Instance.ReserveDeck.OnCardAddedEvent += OnCardAdded;
    }

    public override void Revert()
    {
        DeckManager.Instance.PlayerEquipmentHand.OnCardAddedEvent -= OnCardAdded;
        DeckManager.Instance.ReserveDeck.OnCardAddedEvent -= OnCardAdded;
    }

    private void OnCardAdded(Card a_card)
    {
        EquipmentCard equipmentCard = a_card as EquipmentCard;
        // Cards that reach these containers by any other route are ignored; only a previous stop
        // at the zoom container counts as a pickup.
        if (equipmentCard != null && equipmentCard.WasLastContainer(DeckManager.Instance.ZoomContainer))
        {
            for (int i = 0; i < m_equipmentTypes.Length; i++)
            {
                Type type = Equipment.GetTypeFromEquipmentType(m_equipmentTypes[i]);
                if (type == equipmentCard.EquipmentType)
                {
                    OnPickup();
                    // Stops at the first match, so a type listed twice still grants one offset.
                    break;
                }
            }
        }
    }

    private void OnPickup()
    {
        OnTrigger();
        Player.Instance.MaxHealth.AddOffset(m_maxHealth);
    }
}
