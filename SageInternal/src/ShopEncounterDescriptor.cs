/*
 * Holds the shop data for the next shop encounter and builds the encounter object from it. Create
 * makes a new GameObject carrying the descriptor, whose Awake sets the static Instance.
 * InstantiateShopEncounter then creates a ShopEncounter GameObject and passes the held data to its
 * Init.
 */
using UnityEngine;

public class ShopEncounterDescriptor : MonoBehaviour
{
	private static ShopEncounterDescriptor m_instance;
	private ShopEncounter.Data m_shopEncounterData = new ShopEncounter.Data();

	public static ShopEncounterDescriptor Instance
	{
		get { return m_instance; }
	}

	public ShopEncounter.Data ShopEncounterData
	{
		get { return m_shopEncounterData; }
		set { m_shopEncounterData = value; }
	}

	private void Awake()
	{
		m_instance = this;
	}

	private void OnDestroy()
	{
		m_instance = null;
	}

	public static void Create()
	{
		GameObject go = new GameObject("ShopEncounterDescriptor");
		ShopEncounterDescriptor descriptor = go.AddComponent<ShopEncounterDescriptor>();
	}

	public ShopEncounter InstantiateShopEncounter()
	{
		GameObject go = new GameObject("ShopEncounter");
		ShopEncounter encounter = go.AddComponent<ShopEncounter>();
		encounter.Init(m_shopEncounterData);
		return encounter;
	}
}
