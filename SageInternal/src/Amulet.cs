using UnityEngine;

/// <summary>
/// Provides effects of an amulet player can equip.
/// </summary>
public class Amulet : Equipment
{
    [System.Serializable]
    public class Data
    {
        [CachedEquipment(typeof(Amulet))]
        public EquipmentCard.CachedEquipmentReference Prefab;
        public EquipmentCard Card;

        public Amulet Load()
        {
            // Loads from a Resources path, so the prefab must sit under a Resources folder; a
            // missing asset gives null.
            return Resources.Load<Amulet>(Prefab.m_equipmentPrefabPath);
        }
    }
}
