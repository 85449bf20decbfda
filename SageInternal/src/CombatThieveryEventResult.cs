/*
 * Adds theft settings to a combat result. After the base combat preparation has been started, the
 * configured duration, stolen fractions and minimum food and gold are copied into the shared
 * combat encounter data.
 */
using UnityEngine;

public class CombatThieveryEventResult : CombatEventResult
{
    [SerializeField]
    private float m_duration;
    [SerializeField]
    private float m_resourcesStolen = 0.25f;
    [SerializeField]
    private float m_equipmentStolen;
    [SerializeField]
    private int m_minFoodStolen = 1;
    [SerializeField]
    private int m_minGoldStolen = 5;
    
    public float Duration
    {
        get { return m_duration; }
        set { m_duration = value; }
    }
    public float ResourcesStolen
    {
        get { return m_resourcesStolen; }
        set { m_resourcesStolen = value; }
    }
    public float EquipmentStolen
    {
        get { return m_equipmentStolen; }
        set { m_equipmentStolen = value; }
    }
    public int MinFoodStolen
    {
        get { return m_minFoodStolen; }
        set { m_minFoodStolen = value; }
    }
    public int MinGoldStolen
    {
        get { return m_minGoldStolen; }
        set { m_minGoldStolen = value; }
    }

    public override void Apply()
    {
        base.Apply();

        CombatEncounter.Data data = Encounter.Instance.CombatEncounterData;
        // StartCoroutine runs the base preparation only up to its first yield before returning.
        // The data is therefore null here only if it did not exist before and a preparation
        // delegate yielded, and then these settings are not copied.
        if (data != null)
        {
            data.Duration = m_duration;
            data.ResourcesStolen = m_resourcesStolen;
            data.EquipmentStolen = m_equipmentStolen;
            data.MinFoodStolen = m_minFoodStolen;
            data.MinGoldStolen = m_minGoldStolen;
        }
    }
}
