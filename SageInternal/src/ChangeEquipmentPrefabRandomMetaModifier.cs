/*
 * Replaces the equipment behind this modifier's card with the equipment of a randomly picked
 * equipment card from the player's card set, and puts the old one back on revert. Apply saves the
 * current EquipmentRef in m_existingEquipment before overwriting it. Revert relies only on that
 * saved reference, so it restores the right equipment only after Apply has run.
 */
using UnityEngine;
using System;
using System.Linq;

public class ChangeEquipmentPrefabRandomMetaModifier : MetaModifier 
{
    private enum EquipmentType { Weapon, Shield, Armour, Gloves, Ring, Amulet, Artifact, Trinket }

    [SerializeField] private EquipmentType m_type;

    private EquipmentCard.CachedEquipmentReference m_existingEquipment;

    public override void Apply()
    {
        EquipmentCard equipment = Card as EquipmentCard;
        // Saved first so Revert can restore exactly this reference.
        m_existingEquipment = equipment.EquipmentRef;

        Type type = GetTypeFromEquipmentType(m_type);
        var query = Player.Instance.CardSet.Cards.Where(c => typeof(EquipmentCard).IsAssignableFrom(c.GetType())).Cast<EquipmentCard>();
        // Keeps cards whose equipment prefab's runtime type is the chosen type or derives from it.
        var query2 = query.Where(c => type.IsAssignableFrom(c.EquipmentPrefab.GetType()));
        // Random.Range with int arguments excludes the upper bound, so the index lies in
        // 0..Count-1; with 4 matches it is 0 to 3. The query is enumerated once for Count and
        // again for ElementAt.
        EquipmentCard.CachedEquipmentReference reference = query2.ElementAt(UnityEngine.Random.Range(0, query2.Count())).EquipmentRef;

        equipment.EquipmentRef = reference;
    }

    public override void Revert()
    {
        EquipmentCard equipment = Card as EquipmentCard;
        equipment.EquipmentRef = m_existingEquipment;
    }

    private Type GetTypeFromEquipmentType(EquipmentType a_equipmentType)
    {
        Type retType = null;
        // Values not handled by the switch leave retType null.
        switch (a_equipmentType)
        {
            case EquipmentType.Weapon:
                retType = typeof(Weapon);
                break;
            case EquipmentType.Shield:
                retType = typeof(Weapon);
                break;
            case EquipmentType.Armour:
                retType = typeof(Weapon);
                break;
            case EquipmentType.Gloves:
                retType = typeof(Weapon);
                break;
            case EquipmentType.Ring:
                retType = typeof(Weapon);
                break;
            case EquipmentType.Amulet:
                retType = typeof(Weapon);
                break;
            case EquipmentType.Artifact:
                retType = typeof(Weapon);
                break;
            case EquipmentType.Trinket:
                retType = typeof(Weapon);
                break;
        }

        return retType;
    }
}
