using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Manages all possible types of loot that can spawn in the level.
/// </summary>
public class LootManager : MonoBehaviour {
	/// <summary>
	/// The gold prefab.
	/// </summary>
	[SerializeField]
	private Loot m_goldPrefab;

	/// <summary>
	/// The food prefab.
	/// </summary>
	[SerializeField]
	private Loot m_foodPrefab;

	/// <summary>
	/// The instance.
	/// </summary>
	private static LootManager m_instance;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static LootManager Instance {
		get {
			return m_instance;
		}
	}

	/// <summary>
	/// Sets the instance.
	/// </summary>
	private void Awake () {
		m_instance = this;
	}

	/// <summary>
	/// Clear the instance when destroyed.
	/// </summary>
	private void OnDestroy () {
		// Cleared so Instance reads null once the manager is gone.
		m_instance = null;
	}

	/// <summary>
	/// Spawns gold.
	/// </summary>
	/// <param name="a_position">Desired drop position.</param>
	/// <param name="a_amount">Amount.</param>
	public void SpawnGold (Vector3 a_position, int a_amount) {
		Vector3 position = CalculateLootPosition(a_position);
		// Random yaw in [-180, 180) so drops do not all face the same way.
		Loot loot = Instantiate(m_goldPrefab, position, Quaternion.Euler(0f, Random.Range(-180f, 180f), 0f)) as Loot;
		loot.Amount = a_amount;
	}

	/// <summary>
	/// Spawns food.
	/// </summary>
	/// <param name="a_position">Desired drop position.</param>
	/// <param name="a_amount">Amount.</param>
	public void SpawnFood (Vector3 a_position, int a_amount) {
		Vector3 position = CalculateLootPosition(a_position);
		Loot loot = Instantiate(m_foodPrefab, position, Quaternion.Euler(0f, Random.Range(-180f, 180f), 0f)) as Loot;
		loot.Amount = a_amount;
	}

	/// <summary>
	/// Calculates the loot position. If the desired drop position would place the loot in the player controller, this function makes an attempt at finding a different outcome.
	/// </summary>
	/// <returns>The loot position.</returns>
	/// <param name="a_position">Desired drop position.</param>
	private Vector3 CalculateLootPosition (Vector3 a_position) {
		if (IsValidLootPosition(a_position)) {
			return a_position;
		}

		List<int> indices = new List<int>();

		// Six directions 60 degrees apart, for example index 2 gives 120 degrees. Each is tried
		// once in random order.
		for (int i = 0; i < 6; i++) {
			indices.Add(i);
		}

		// Account for the collider in the player's targetable.
		float radius = PlayerController.Instance.GetComponent<Targetable>().Radius * 2f;

		while (indices.Count > 0) {
			int j = Random.Range(0, indices.Count);
			int index = indices[j];
			indices.RemoveAt(j);

			// Attempt to find spot in all directions.
			float angle = index * 60f;
			Vector3 position = a_position + Quaternion.Euler(0f, angle, 0f) * Vector3.forward * radius;

			if (IsValidLootPosition(position)) {
				return position;
			}
		}

		// Loot will spawn perfectly in the player's collider.
		return a_position;
	}

	/// <summary>
	/// Returns whether the position is valid and free from obstructions.
	/// </summary>
	/// <returns><c>true</c>, if loot position was valid, <c>false</c> otherwise.</returns>
	/// <param name="a_position">Position.</param>
	private bool IsValidLootPosition (Vector3 a_position) {
		// Tests the axis-aligned bounds of the player's shape collider, which can reject points
		// just outside the shape itself.
		if (PlayerController.Instance.GetComponent<Targetable>().Shape.collider.bounds.Contains(a_position)) {
			return false;
		}

		NavMeshHit hit;

		// Searches up to 1 unit away over all NavMesh areas (mask -1).
		if (NavMesh.SamplePosition(a_position, out hit, 1f, -1)) {
			Vector3 offset = a_position - hit.position;
			// Height is ignored. A point 0.3 above the mesh still passes, but a horizontal offset
			// of 0.05 or more fails.
			offset.y = 0f;

			if (offset.magnitude < 0.05f) {
				return true;
			}
		}
		
		return false;
	}
}
