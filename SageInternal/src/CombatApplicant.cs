/*
 * Applies the CombatEffect children under m_effects, or under this object's own transform, to a
 * combat target, and can later revert them. Subclasses decide when Apply and Revert run. GetTarget
 * turns the configured m_entity into a CombatTarget. Apply picks the configured origin closest to
 * the one it is given and passes it to CombatEffect.Apply. The mask that call returns is kept in a
 * single field and handed back to CombatEffect.Revert, so Revert undoes the most recent Apply.
 */
using UnityEngine;
using System.Collections;

public abstract class CombatApplicant : MonoBehaviour, ICombatEffectContainer
{
	public enum Entity
	{
		Source = 0,
		Player,
		Target,
	}

	[SerializeField]
	private Transform[] m_origins;
	[SerializeField]
	private Transform m_effects;
	[SerializeField]
	private EffectSet m_effectSet;
	[SerializeField]
	private Entity m_entity = Entity.Source;
	[SerializeField]
	private CombatSourceInfo m_combatSourceInfo;
	[SerializeField]
	private CombatCategory m_category;
	[SerializeField]
	private CombatStage m_stage;
	[SerializeField]
	private bool m_isBlockable;
	[SerializeField]
	private bool m_isInterceptable;

	private int m_effectMask;

	protected CombatApplicant()
	{
	}

	/// <summary>
	/// Initialises the effect set only when one is assigned. Subclasses that override Start call
	/// this first.
	/// </summary>
	protected virtual void Start()
	{
		if (m_effectSet != null)
		{
			m_effectSet.Init();
		}
	}

	/// <summary>
	/// For Entity.Target the argument is passed through unchanged, so calling with the default null
	/// builds a CombatTarget from null.
	/// </summary>
	public CombatTarget GetTarget(Targetable a_target = null)
	{
		switch (m_entity)
		{
		case Entity.Source:
			return new CombatTarget(Source);
		case Entity.Player:
			return new CombatTarget(PlayerController.Instance.GetComponent<Targetable>());
		case Entity.Target:
			return new CombatTarget(a_target);
		default: 
			throw new System.NotSupportedException();
		}
	}

	/// <summary>
	/// Swaps the given origin for the nearest one in m_origins. For example, with origins 3 and 1
	/// units from a_origin, the one 1 unit away is used. With an empty m_origins, a_origin itself
	/// is used.
	/// </summary>
	protected void Apply(CombatTarget a_target, Transform a_origin)
	{
		Transform origin = a_origin;
		float closestDistance = float.MaxValue;
		foreach (Transform otherOrigin in m_origins)
		{
			float distance = Vector3.Distance(otherOrigin.position, a_origin.position);
			if (distance < closestDistance)
			{
				origin = otherOrigin;
				closestDistance = distance;
			}
		}
		// Overwrites the mask from any earlier Apply, so each Revert only knows about the last
		// application.
		m_effectMask = CombatEffect.Apply(this, a_target, origin);
	}

	protected void Revert(CombatTarget a_target)
	{
		CombatEffect.Revert(this, a_target, m_effectMask);
	}

	public Targetable Source
	{
		get { return GetComponent<Targetable>(); }
	}

	public Model Model
	{
		get { return ModelUtils.GetModel(this); }
	}

	public EffectSet EffectSet
	{
		get { return m_effectSet; }
	}

	public System.Collections.Generic.IEnumerable<CombatEffect> CombatEffects
	{
		get { return (m_effects != null ? m_effects : transform).GetChildren<CombatEffect>(); }
	}

	public CombatSourceInfo CombatSourceInfo
	{
		get { return m_combatSourceInfo; }
	}

	public CombatCategory Category
	{
		get { return m_category; }
	}

	public CombatStage Stage
	{
		get { return m_stage; }
	}

	public bool IsBlockable
	{
		get { return m_isBlockable; }
	}

	public bool IsInterceptable
	{
		get { return m_isInterceptable; }
	}
}
