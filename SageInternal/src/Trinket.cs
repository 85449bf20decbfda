/*
 * Trinket equipment whose Data, a prefab reference plus a card, Inventory keeps in a list.
 */
using UnityEngine;

public class Trinket : Equipment
{
    [System.Serializable]
    public class Data
    {
        [CachedEquipment(typeof(Trinket))]
        public EquipmentCard.CachedEquipmentReference Prefab;
        public EquipmentCard Card;
        public Trinket Load() { return Resources.Load<Trinket>(Prefab.m_equipmentPrefabPath); }
    }
}
