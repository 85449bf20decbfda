/*
 * Places equipment cards by kind: every weapon card goes to m_weaponPosition, every artifact card
 * to m_artifactPosition, and all other cards form a row starting at m_otherOffset. A card in that
 * row steps one m_cardSpacing for each other-kind card after it in the list, so the last one sits
 * at m_otherOffset and earlier ones step further out. Every card in the list is read as an
 * EquipmentCard.
 */
using UnityEngine;

public class CombatEquipmentHandLayout : CardContainerLayout
{
    [SerializeField]
    private UnityEngine.Vector3 m_weaponPosition;

    [SerializeField]
    private UnityEngine.Vector3 m_artifactPosition;

    [SerializeField]
    private UnityEngine.Vector3 m_otherOffset;

    public override UnityEngine.Vector3 GetCardTargetPosition(Card a_card, System.Collections.Generic.List<Card> a_cards)
    {
        var equipmentCard = a_card as EquipmentCard;
        // Several weapons would share the single weapon position.
        if (equipmentCard.EquipmentType == typeof(Weapon))
        {
            return this.m_weaponPosition;
        }
        else if (equipmentCard.EquipmentType == typeof(Artifact))
        {
            return this.m_artifactPosition;
        }
        else
        {
            int laterOtherCount = 0;
            // Scans backwards from the end and stops at a_card, counting only the other-kind cards
            // that come after it.
            for (int i = a_cards.Count - 1; i >= 0; i--)
            {
                Card card = a_cards[i];
                if (card == a_card)
                {
                    break;
                }
                else
                {
                    var laterEquipmentCard = card as EquipmentCard;
                    if (laterEquipmentCard.EquipmentType != typeof(Weapon))
                    {
                        if (laterEquipmentCard.EquipmentType != typeof(Artifact))
                        {
                            laterOtherCount++;
                        }
                    }
                }
            }
            // Other-kind cards A, B, C in that order get 2, 1 and 0 steps respectively.
            return this.m_otherOffset + this.m_cardSpacing * (float)laterOtherCount;
        }
    }
}
