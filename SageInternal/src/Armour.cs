/*
 * Armour equipment whose light, medium or heavy category can be shifted at runtime by a modifier.
 * Properties looks up the value and coverage for the shifted category from CombatManager, and the
 * nested Data record loads the armour prefab from Resources by its cached path.
 */
using UnityEngine;

[System.Serializable]
public class ArmourProperties
{
    public ModifiableFloat Value = (ModifiableFloat)0f;
    public ModifiableFloat Coverage = (ModifiableFloat)0f;
}

public class Armour : Equipment
{
    public enum Category { Light, Medium, Heavy }
    [SerializeField] private Category m_category = Category.Light;
    [SerializeField] private string m_effectSuffix = string.Empty;

    public ModifiableFloat CategoryModifier = (ModifiableFloat)0f;

    public Category ArmourCategory { get { return m_category; } }
    public string EffectSuffix { get { return m_effectSuffix; } }
    public ArmourProperties Properties { get { return CombatManager.Instance.GetArmourProperties(ModifiedCategory); } }

    /// <summary>
    /// The category is offset by the rounded modifier and clamped to the enum range. For example,
    /// Medium (1) with modifier 1.6 becomes 1 + 2 = 3, which clamps to Heavy (2).
    /// </summary>
    private Category ModifiedCategory { get { return (Category)Mathf.Clamp((int)m_category + Mathf.RoundToInt(CategoryModifier), 0, (int)Category.Heavy); } }

    [System.Serializable]
    public class Data
    {
        [CachedEquipment(typeof(Armour))]
        public EquipmentCard.CachedEquipmentReference Prefab;
        public EquipmentCard Card;

        public Armour Load()
        {
            return Resources.Load<Armour>(Prefab.m_equipmentPrefabPath);
        }

        public bool ComparePrefab(Data a_other)
        {
            if (a_other == null)
            {
                return false;
            }

            // Two records match when their prefab paths are equal; a null other returns false.
            return this.Prefab.m_equipmentPrefabPath == a_other.Prefab.m_equipmentPrefabPath;
        }
    }
}
