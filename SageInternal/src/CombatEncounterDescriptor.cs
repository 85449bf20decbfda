/*
 * Keeps the encounter Data for the next battle on a singleton object and turns it into a running
 * CombatEncounter on demand. Create builds the host object, and Awake registers Instance. Callers
 * then fill in or replace CombatEncounterData. InstantiateCombatEncounter adds a fresh
 * CombatEncounter and hands it this same Data object, not a copy, so later edits to it reach the
 * running encounter.
 */
using UnityEngine;

//--------------------------------------------------------
//	Contains all the data for an encounter (spawners, upgrades etc)
//--------------------------------------------------------
public class CombatEncounterDescriptor : MonoBehaviour
{
	private static CombatEncounterDescriptor m_instance;

	private CombatEncounter.Data m_combatEncounterData = new CombatEncounter.Data();

	//--------------------------------------------------------
	//--------------------------------------------------------
	public static CombatEncounterDescriptor Instance
	{
		get { return m_instance; }
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	public CombatEncounter.Data CombatEncounterData
	{
		get { return m_combatEncounterData; }
		set { m_combatEncounterData = value; }
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	private void Awake()
	{
		m_instance = this;
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	private void OnDestroy()
	{
		m_instance = null;
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	public static void Create()
	{
		GameObject descriptorObject = new GameObject("CombatEncounterDescriptor");
		// AddComponent runs Awake immediately on this new active object, so Instance can be used
		// as soon as Create returns.
		descriptorObject.AddComponent<CombatEncounterDescriptor>();
	}

	//--------------------------------------------------------
	//--------------------------------------------------------
	public CombatEncounter InstantiateCombatEncounter()
	{
		GameObject encounterObject = new GameObject("CombatEncounter");
		CombatEncounter encounter = encounterObject.AddComponent<CombatEncounter>();
		// Init runs right after the encounter's Awake and before its Start. Each call creates a
		// separate encounter object, which replaces CombatEncounter.Instance.
		encounter.Init(m_combatEncounterData);

		return encounter;
	}
}
