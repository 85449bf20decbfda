/*
 * Holds inspector-set encounter, inventory, modifier and health values for a test level and, when
 * Apply is called, writes them into the CombatEncounterDescriptor and Player singletons.
 */
using UnityEngine;

public class DevLevelSettings : MonoBehaviour
{
    [SerializeField] private CombatEncounter.Data m_combatEncounterData = new CombatEncounter.Data ();
    [SerializeField] private Inventory.Data m_playerInventoryData = new Inventory.Data ();
    [SerializeField] private Modifiers.Data m_playerModifiersData = new Modifiers.Data ();
    [SerializeField] private float m_playerHealth = 100.0f;

    public void Apply ()
    {
        CombatEncounterDescriptor.Instance.CombatEncounterData = m_combatEncounterData;
        Player.Instance.InventoryData = m_playerInventoryData;
        Player.Instance.ModifiersData = m_playerModifiersData;
        Player.Instance.MaxHealth = m_playerHealth;
        // Health gets the same value as MaxHealth, so the player starts the level at full health.
        Player.Instance.Health = m_playerHealth;
    }
}
