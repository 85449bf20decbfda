using UnityEngine;

/// <summary>
/// A piece of loot.
/// </summary>
public class Loot : MonoBehaviour {
	public enum Category {
		Gold,
		Food
	};

	/// <summary>
	/// The category.
	/// </summary>
	[SerializeField]
	private Category m_category;

	/// <summary>
	/// The model prefab.
	/// </summary>
	[SerializeField]
	private Model m_modelPrefab;

	/// <summary>
	/// The effect set.
	/// </summary>
	[SerializeField]
	private EffectSet m_effectSet;

	/// <summary>
	/// The delay before collection is allowed.
	/// </summary>
	[SerializeField]
	private float m_allowCollectionDelay;

	/// <summary>
	/// The model.
	/// </summary>
	private Model m_model;

	/// <summary>
	/// The amount.
	/// </summary>
	private int m_amount;

	/// <summary>
	/// Sets the amount.
	/// </summary>
	/// <value>The amount.</value>
	public int Amount {
		// LootManager sets this after Instantiate, so Awake and OnEnable have already run. Only
		// Collect reads it.
		set {
			m_amount = value;
		}
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	private void Awake () {
		if (m_modelPrefab != null) {
			m_model = Model.Create (m_modelPrefab, transform);
		}

		if (m_effectSet != null) {
			m_effectSet.Init();
		}
	}
	
	/// <summary>
	/// Trigger start effects and delay allowing collection.
	/// </summary>
	private void OnEnable () {
		if (m_model != null && m_effectSet != null) {
			m_effectSet.Trigger("start", m_model);
			// Hidden right after the start effect fires. AllowCollection shows it again.
			m_model.gameObject.SetActive(false);
		}

		// Pickup stays off until the delay passes. LootManager can drop loot inside the player's
		// collider, and without this the loot would be collected at once.
		collider.enabled = false;
		this.Invoke("AllowCollection", m_allowCollectionDelay);
	}

	/// <summary>
	/// Cancel invokes.
	/// </summary>
	private void OnDisable () {
		// Stops a pending AllowCollection if the loot is disabled early. OnEnable schedules it
		// again.
		this.CancelInvoke();
	}

	/// <summary>
	/// Pick up loot when player enters.
	/// </summary>
	/// <param name="a_collider">The collider.</param>
	private void OnTriggerEnter (Collider a_collider) {
		Targetable targetable = TargetUtils.GetTargetable(a_collider);

		// Only a collider whose targetable belongs to the player collects the loot.
		if (targetable != null && targetable.GetComponent<PlayerController>() != null) {
			// Collect the loot.
			Collect();

			// Destroy this instance.
			ObjectUtils.Destroy(gameObject);
		}
	}

	/// <summary>
	/// Allows collection.
	/// </summary>
	private void AllowCollection () {
		if (m_model != null && m_effectSet != null) {
			m_model.gameObject.SetActive(true);
		}

		collider.enabled = true;
	}

	/// <summary>
	/// Collect the loot for the player.
	/// </summary>
	private void Collect () {
		if (m_model != null && m_effectSet != null) {
			m_effectSet.Trigger("collect", m_model);
		}

		switch (m_category) {
			case Category.Gold:
				Player.Instance.Gold += m_amount;
				break;
			case Category.Food:
				Player.Instance.Food += m_amount;
				break;
			default:
				// Category has only Gold and Food, so any other value throws.
				throw new System.NotSupportedException();
		}
	}
}
