using UnityEngine;

public class ThiefController : AIController
{
	public delegate void EscapeDelegate(ThiefController a_controller);

	[SerializeField] private Portal m_portalPrefab;
	[SerializeField] private Model m_defaultModelPrefab;
	[SerializeField] private Model m_equipmentModelPrefab;

	private bool m_carriesEquipment;
	private EscapeDelegate m_onEscape;

	public Portal PortalPrefab { get { return m_portalPrefab; } }
	public EscapeDelegate OnEscape { get { return m_onEscape; } set { m_onEscape = value; } }

	/// <summary>
	/// Called on the prefab before spawning, so the spawned thief is built with the chosen model.
	/// </summary>
	public void SelectModelPrefab(bool a_carriesEquipment)
	{
		ModelPrefab = a_carriesEquipment ? m_equipmentModelPrefab : m_defaultModelPrefab;
	}

	public void Init()
	{
		m_carriesEquipment = ModelPrefab == m_equipmentModelPrefab;

		if (m_carriesEquipment)
		{
			CombatEncounter.Instance.HasStolenEquipmentBeenAssigned = true;
		}

		GetComponent<Destroyable>().OnDestroyed += OnDestroyed;
	}

	public void Escape()
	{
		GetComponent<Destroyable>().OnDestroyed -= OnDestroyed;

		if (m_onEscape != null)
		{
			m_onEscape(this);
		}

		Destroy(gameObject);
	}

	/// <summary>
	/// A killed thief drops its share of the stolen gold and food; the one carrying the stolen
	/// equipment drops the equipment alone.
	/// </summary>
	private void OnDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
	{
		a_destroyable.OnDestroyed -= OnDestroyed;

		CombatEncounter encounter = CombatEncounter.Instance;
		Vector3 position = transform.position;

		if (!m_carriesEquipment && encounter.StolenGold > 0)
		{
			LootManager.Instance.SpawnGold(position, encounter.StolenGold);
		}

		if (!m_carriesEquipment && encounter.StolenFood > 0)
		{
			LootManager.Instance.SpawnFood(position, encounter.StolenFood);
		}

		if (m_carriesEquipment)
		{
			encounter.HasRecoveredEquipment = true;
		}
	}
}
