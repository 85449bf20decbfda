/*
 * Draws equipment cards matching a configured list of equipment types, one card per descriptor in
 * order. Apply queues the descriptors. Each read of NextDrawCardInfo dequeues one, maps its enum
 * value to a type and takes a matching card not yet drawn from the equipment deck. The same
 * descriptors drive the instruction text, whether each draw is shown and the card set check.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

public class DrawEquipmentTypeCardEventResult : DrawCardEventResult
{
    [Serializable]
    private class EquipmentDescriptor
    {
        public Equipment.EquipmentType  EquipmentType;
    }
    
    [SerializeField]
    private DrawEquipmentTypeCardEventResult.EquipmentDescriptor[] m_descriptors;

    private Queue<DrawEquipmentTypeCardEventResult.EquipmentDescriptor> m_descriptorQueue = new Queue<DrawEquipmentTypeCardEventResult.EquipmentDescriptor>();
    
    public DrawEquipmentTypeCardEventResult()
        : base()
    {
    }

    protected override DrawCardInfo NextDrawCardInfo
    {
        get { return GetNextDrawCardInfo(); }
    }

    protected override bool IsRandom
    {
        get
        {
            return true;
        }
    }

    protected override bool IsSet
    {
        // Any two or more descriptors count, even when their types differ. Batching also needs the
        // base DrawAsSet check to pass.
        get { return m_descriptors.Length > 1; }
    }

    protected override bool ShowCardsDrawing
    {
        get
        {
            // Cards are shown only when every descriptor names the same equipment type. An empty
            // array gives zero distinct types and so false.
            int distinctCount = m_descriptors.Select(d => d.EquipmentType).Distinct().Count();
            return distinctCount == 1;
        }
    }

    public override string LocalisedInstructionText
    {
        get
        {
            string typeString = string.Empty;

            IEnumerable<Equipment.EquipmentType> distinctEquipmentTypes = m_descriptors.Select(d => d.EquipmentType).Distinct();
            // A single shared type uses that type's name, plural when there is more than one
            // descriptor. Mixed types fall back to the generic equipment name, and the count
            // passed is always the number of descriptors.
            if (distinctEquipmentTypes.Count() == 1)
            {
                Equipment.EquipmentType equipmentType = distinctEquipmentTypes.ElementAt(0);
                typeString = CardUtils.GetEquipmentCardTypeString(equipmentType, m_descriptors.Length > 1);
                
            }
            else
            {
                typeString = CardUtils.GetCardTypeString(CardType.Equipment, m_descriptors.Length > 1);
            }

            return UIUtils.GetString("ENCOUNTER_INSTRUCTIONS_DRAW_EQUIPMENT_TYPE", m_descriptors.Length, UIUtils.GetString(typeString));
        }
    }

    public override void Apply()
    {
        foreach (DrawEquipmentTypeCardEventResult.EquipmentDescriptor descriptor in m_descriptors)
        {
            m_descriptorQueue.Enqueue(descriptor);
        }

        base.Apply();
    }

    private DrawCardInfo GetNextDrawCardInfo()
    {
        DrawCardInfo drawCardInfo = null;

        if (m_descriptorQueue.Count > 0)
        {
            DrawEquipmentTypeCardEventResult.EquipmentDescriptor descriptor = m_descriptorQueue.Dequeue();
            // A null descriptor, or an enum value that maps to no type, returns null, which ends
            // the base draw loop even if descriptors remain.
            if (descriptor != null)
            {
                Type equipmentType = Equipment.GetTypeFromEquipmentType(descriptor.EquipmentType);
                if (equipmentType != null)
                {
                    // A card matches when the mapped type is its equipment type or derives from
                    // it.
                    drawCardInfo = CardManager.Instance.GetCardFromDeck(DeckManager.Instance.EquipmentDeck, c => typeof(EquipmentCard).IsAssignableFrom(c.GetType()) && !m_usedCards.Contains(c) && ((c as EquipmentCard).EquipmentType.IsAssignableFrom(equipmentType)));
                }          
            }
        }

        if (drawCardInfo != null)
        {
            m_usedCards.Add(drawCardInfo.Card);
        }
        
        return drawCardInfo;
    }

    public override string CheckRequirements(Domain.Model.Data.ProfileData a_profileData, CardManager a_cardManager)
    {
        string errorResult = string.Empty;

        foreach (DrawEquipmentTypeCardEventResult.EquipmentDescriptor descriptor in m_descriptors)
        {
            List<EquipmentCard> equipmentCards = a_cardManager.GetCardsFromCardSetData<EquipmentCard>(a_profileData.CardSetData, null);
            Type equipmentType = Equipment.GetTypeFromEquipmentType(descriptor.EquipmentType);

            // Only checks that at least one card in the set matches each descriptor, not how many
            // do, so two descriptors of one type pass with a single matching card. An unmapped
            // type is reported as well.
            if (equipmentType == null || !equipmentCards.Any(c => c.EquipmentType.IsAssignableFrom(equipmentType)))
            {
                errorResult += "Can't find any equipment cards with equipmentType " + descriptor.EquipmentType.ToString() + " in Card Set. \n";
            }
        }

        return errorResult;
    }
}
