/*
 * Base for card conditions. Check(Card) applies up to three filters in turn: an exact card id when
 * one is set, a card type when that filter is enabled, and an equipment type for equipment cards
 * when that filter is enabled. A card passes only by surviving every enabled filter.
 */
using System;
using UnityEngine;

public abstract class ConditionCard : Condition
{
    [SerializeField]
    private string m_cardId;

    [SerializeField]
    private CheckType m_type;
    [SerializeField]
    private CheckEquipmentType m_equipmentType;

    [Serializable]
    public class CheckType
    {
        public bool Check;
        public CardType Type;
    }

    [Serializable]
    public class CheckEquipmentType
    {
        public bool Check;
        public Equipment.EquipmentType Type;
    }

    protected bool Check(Card a_card)
    {
        // An empty or null id turns the id filter off, so any card passes this step.
        if (!string.IsNullOrEmpty(m_cardId))
        {
            if (m_cardId != a_card.CardData.Id)
            {
                return false;
            }
        }

        CardType cardType = a_card.CardType;

        if (m_type.Check)
        {
            if (m_type.Type != cardType)
            {
                return false;
            }
        }

        // Only equipment cards get a further filter. Every other type passes once the id and type
        // filters succeed.
        switch (cardType)
        {
        case CardType.Equipment:
            return CheckEquipment(a_card);
        default:
            {
            }
            break;
        }

        return true;
    }

    private bool CheckEquipment(Card a_card)
    {
        EquipmentCard ec = a_card as EquipmentCard;

        // Check equipment type
        if (m_equipmentType.Check)
        {
            // The configured enum is mapped to a Type and compared with the card's own
            // EquipmentType.
            Type t = Equipment.GetTypeFromEquipmentType(m_equipmentType.Type);
            if (t != ec.EquipmentType)
            {
                return false;
            }
        }

        return true;
    }
}
