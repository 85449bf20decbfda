/*
 * Shield equipment: on Start it sets the base value of the controller's blocked-damage multiplier
 * from its serialized field, which defaults to 0.5. Its Data holds the prefab reference and the
 * card that Inventory loads.
 */
using UnityEngine;

// card_prefabs are shared across instances, so changes to prefab data will affect al active instances.
public class Shield : Equipment
{
    [SerializeField] private CombatSourceInfo m_combatSourceInfo;
    public CombatSourceInfo CombatSourceInfo { get { return m_combatSourceInfo; } }

    [SerializeField] private float m_blockedDamageMultiplier = 0.5f;
	public float BlockedDamageMultiplier { get { return m_blockedDamageMultiplier; } }

	protected override void Start()
	{
		base.Start();
        Controller controller = Controller;
        if (controller != null)
        {
            // Only the base value is set, and without a controller the multiplier is left
            // unchanged.
            controller.BlockedDamageMultiplier.BaseValue = m_blockedDamageMultiplier;
        }
	}

    [System.Serializable]
	public class Data
	{
        [CachedEquipment(typeof(Shield))]
        public EquipmentCard.CachedEquipmentReference Prefab;
        public EquipmentCard Card;
        public Shield Load() { return Resources.Load<Shield>(Prefab.m_equipmentPrefabPath); }
        /// <summary>
        /// True when both refer to the same prefab path; a null other gives false.
        /// </summary>
        public bool ComparePrefab(Shield.Data a_other)
        {
            if (a_other != null)
            {
                return (Prefab.m_equipmentPrefabPath == a_other.Prefab.m_equipmentPrefabPath);
            }
            return false;
        }
	}
}
