/*
 * Weapon equipment: on Start it writes its damage and speed into the controller's attack stats,
 * and it reports whether it is two-handed from its weapon type. Data holds the prefab reference
 * and the card that Inventory loads.
 */
using UnityEngine;

// card_prefabs are shared across instances, so changes to prefab data will affect al active instances.
public class Weapon : Equipment
{
    [SerializeField] private float m_damage;
	public float Damage { get { return m_damage; } }

    [SerializeField] private WeaponType m_type;
	public WeaponType Type { get { return m_type; } }

    [SerializeField] private CombatSourceInfo m_combatSourceInfo;
    public CombatSourceInfo CombatSourceInfo { get { return m_combatSourceInfo; } }

    /// <summary>
    /// Base attack speed, 1 by default, applied in Start.
    /// </summary>
    [SerializeField] private float m_speed = 1.0f;

    public bool IsTwoHanded
    {
        get
        {
            // Only the three one-handed types and TwoHandedSword are handled, and any other
            // WeaponType throws NotSupportedException. Inventory reads the reference's
            // isTwoHanded, not this property.
            switch (m_type)
            {
                case WeaponType.OneHandedAxe:
                case WeaponType.OneHandedMace:
                case WeaponType.OneHandedSword:
                    return false;
                case WeaponType.TwoHandedSword:
                    return true;
                default:
                    throw new System.NotSupportedException();
            }
        }
    }

	protected override void Start()
	{
		base.Start();

        Controller controller = Controller;
        if (controller != null)
        {
            // Both stats are written as base values, and only when a controller is present.
            controller.AttackDamage.BaseValue = m_damage;
            controller.AttackSpeed.BaseValue = m_speed;
        }
	}

    [System.Serializable]
	public class Data
	{
        [CachedEquipment(typeof(Weapon))]
        public EquipmentCard.CachedEquipmentReference Prefab;
        public EquipmentCard Card;
        public Weapon Load() { return Resources.Load<Weapon>(Prefab.m_equipmentPrefabPath); }
        public bool ComparePrefab(Weapon.Data a_other)
        {
            if (a_other != null)
            {
                // Equal when the prefab paths match; a null other gives false.
                return (Prefab.m_equipmentPrefabPath == a_other.Prefab.m_equipmentPrefabPath);
            }
            return false;
        }
	}
}
