/*
 * An abstract ability component that decides whether it can be used from its cooldown, charges and
 * costs, and charges the player when it is used. Start finds the owning PlayerController through
 * the parent transform, takes its Model, and picks an EffectSet from that controller or from an
 * Equipment component. Begin starts the cooldown, takes gold and health from Player.Instance,
 * counts a charge, raises the controller's OnAbilityUse and triggers "ability_start". Complete
 * triggers "ability_stop". As a combat effect container it yields the CombatEffect children of
 * m_effects, or of its own transform when that is unset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class Ability : MonoBehaviour, ICombatEffectContainer
{
	[SerializeField] private CombatSource m_combatSource = CombatSource.Primary;
	[SerializeField] private Transform m_effects = null;
	[SerializeField] private CombatCategory m_category;
	[SerializeField] private CombatStage m_stage;
	[SerializeField] private string m_animation;
	[SerializeField] private float m_cooldown = 0.0f;
	/// <summary>
	/// Zero means unlimited uses; above zero it caps uses, counted in m_chargesUsed.
	/// </summary>
	[SerializeField] private int m_charges = 0;
	[SerializeField] private int m_goldCost = 0;
	/// <summary>
	/// Gold price per use, indexed by charges used; past its end m_goldCost applies. With {5, 10}
	/// the first use costs 5, the second 10, and later ones m_goldCost.
	/// </summary>
	[SerializeField] private int[] m_goldCostPerCharge;
	/// <summary>
	/// A fraction of the player's max health, not an absolute amount.
	/// </summary>
	[SerializeField] private float m_healthCost = 0.0f;
	[SerializeField] private bool m_isBlockable;
	[SerializeField] private bool m_isInterceptable;

	private PlayerController m_controller = null;
	private Model m_model = null;
	private EffectSet m_effectSet = null;

	/// <summary>
	/// The Time.time at which the cooldown ends; any time at or before now means ready.
	/// </summary>
	private float m_nextAvailableTime = 0.0f;
	private int m_chargesUsed = 0;


	public string Animation { get { return m_animation; } }

	public bool CanUse
	{
		get
		{
			if (IsCoolingDown)
				return false;
			if (!AreChargesRemaining)
				return false;
			if (!CanAfford)
				return false;
			return true;
		}
	}
	public float CooldownTime
	{
		get { return Mathf.Max(0.0f, m_nextAvailableTime - Time.time); }
		// Sets the remaining seconds from now; the end time is clamped at zero, so a large
		// negative value just ends the cooldown.
		set { m_nextAvailableTime = Mathf.Max(0.0f, Time.time + value); }
	}
	public float CooldownPercent
	{
		get 
		{
			if (Cooldown <= 0.0f)
				return 0.0f; 
			// With a 4 second cooldown and 1 second left this gives 0.25.
			return Mathf.Clamp((m_nextAvailableTime - Time.time) / Cooldown, 0.0f, 1.0f); 
		}
		// Not clamped: 0.5 with a 4 second cooldown leaves 2 seconds, and a zero cooldown makes
		// the ability ready at once.
		set { m_nextAvailableTime = Time.time + value * Cooldown;  }
	}
	public bool IsCoolingDown 
	{
		get { return m_nextAvailableTime > Time.time; }
	}

	/// <summary>
	/// Looked up on each access and depends on Start having found a controller.
	/// </summary>
	protected Targetable Targetable { get { return m_controller.GetComponent<Targetable>(); } }

	private bool AreChargesRemaining
	{
		get { return m_charges == 0 || m_chargesUsed < m_charges; }
	}
	private bool CanAfford
	{
		// Uses <=, so a health cost equal to current health still passes.
		get { return GoldCost <= Player.Instance.Gold && HealthCost <= Player.Instance.Health; }
	}
	private int GoldCost
	{
		get 
		{
			if (m_chargesUsed < m_goldCostPerCharge.Length)
				return m_goldCostPerCharge[m_chargesUsed];
			return m_goldCost; 
		}
	}
	private float HealthCost
	{
		// A fraction of 0.1 with MaxHealth 50 costs 5.
		get { return m_healthCost * Player.Instance.MaxHealth; }
	}
	private float Cooldown
	{
		get
		{
			// Before Start, or with no controller, the cooldown is zero.
			if (m_controller != null)
				return m_cooldown * m_controller.CooldownMultiplier;
			return 0.0f;
		}
	}


	protected virtual void Start()
	{
		m_controller = transform.parent.GetParent<PlayerController>();
		if (m_controller != null)
			m_model = m_controller.Model;

		Action action = GetComponent<Action>();
		if (action != null)
			m_effectSet = m_controller.EffectSet;
		Equipment equipment = GetComponent<Equipment>();
		if (equipment != null)
			m_effectSet = equipment.EffectSet;
	}
	public virtual void Begin(Targetable a_target)
	{
		// Uses the controller's cooldown multiplier as it is at the moment of use.
		m_nextAvailableTime = Time.time + Cooldown;

		// The price is read before the charge count rises, so each use pays its own charge's
		// price.
		int gold = GoldCost;
		if (gold != 0)
			Player.Instance.Gold -= gold;
		float health = HealthCost;
		if (health != 0.0f)
			Player.Instance.Health -= health;
		// Unlimited abilities never count charges, so GoldCost stays at the first per-charge entry
		// for them.
		if (m_charges > 0)
			++m_chargesUsed;

		if (m_controller.OnAbilityUse != null)
			m_controller.OnAbilityUse(this, a_target);

		if (m_effectSet != null && m_model != null)
			m_effectSet.Trigger("ability_start", m_model);
	}
	public virtual void Complete(Targetable a_target)
	{
		if (m_effectSet != null && m_model != null)
			m_effectSet.Trigger("ability_stop", m_model);
	}

	public Targetable Source { get { return Targetable; } }
	public Model Model { get { return m_model; } }
	public EffectSet EffectSet { get { return m_effectSet; } }
	/// <summary>
	/// Falls back to this object's own children when no effects transform is set.
	/// </summary>
	public IEnumerable<CombatEffect> CombatEffects { get { return (m_effects != null ? m_effects : transform).GetChildren<CombatEffect>(); } }
	public CombatSourceInfo CombatSourceInfo { get { return CombatUtils.GetCombatSourceInfo(Source, m_combatSource); } }

	// ICombatEffectContainer
	public CombatCategory Category { get { return m_category; } }
	public CombatStage Stage { get { return m_stage; } }
	public bool IsBlockable { get { return m_isBlockable; } }
	public bool IsInterceptable { get { return m_isInterceptable; } }
}
