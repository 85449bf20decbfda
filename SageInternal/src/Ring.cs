/*
 * Ring equipment whose Data keeps a cached prefab reference and a card and loads the prefab from
 * Resources by path.
 */
using UnityEngine;

public class Ring : Equipment
{
    [System.Serializable]
	public class Data
	{
        [CachedEquipment(typeof(Ring))]
        public EquipmentCard.CachedEquipmentReference Prefab;
        public EquipmentCard Card;
        public Ring Load() { return Resources.Load<Ring>(Prefab.m_equipmentPrefabPath); }
	}
}
