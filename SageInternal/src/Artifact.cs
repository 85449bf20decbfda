using UnityEngine;

/// <summary>
/// Provides effects of an artifact player can equip.
/// </summary>
public class Artifact : Equipment
{
    [System.Serializable]
    public class Data
    {
        [CachedEquipment(typeof(Artifact))]
        public EquipmentCard.CachedEquipmentReference Prefab;
        public EquipmentCard Card;

        public Artifact Load()
        {
            // Loads from a Resources path, so the prefab must sit under a Resources folder; a
            // missing asset gives null.
            return Resources.Load<Artifact>(Prefab.m_equipmentPrefabPath);
        }
    }
}
