using UnityEngine;

// card_prefabs are shared across instances, so changes to prefab data will affect al active instances.
public class Gloves : Equipment
{
    /// <summary>
    /// Serializable so Unity stores the slot inside Inventory.Data; Prefab names the resource path,
    /// Card is the card that equipped it.
    /// </summary>
    [System.Serializable]
	public class Data
	{
        [CachedEquipment(typeof(Gloves))]
        public EquipmentCard.CachedEquipmentReference Prefab;
        public EquipmentCard Card;
        public Gloves Load() { return Resources.Load<Gloves>(Prefab.m_equipmentPrefabPath); }
        public bool ComparePrefab(Data a_other)
        {
            if (a_other != null)
            {
                // Two slots match when they point at the same prefab path, whatever card equipped
                // them; null other is never a match.
                return (Prefab.m_equipmentPrefabPath == a_other.Prefab.m_equipmentPrefabPath);
            }
            return false;
        }
	}
}
