/*
 * Effect container attached below a Controller. It takes its source, model and effect set from
 * that controller and its own configuration from serialized fields. The controller is only found
 * in Start, so Source, Model, EffectSet and CombatSourceInfo need Start to have run first. Apply
 * passes effects straight to CombatEffect.Apply and does not keep the returned mask, so this class
 * cannot revert them.
 */
using UnityEngine;
using System.Collections;

public class CombatEffectContainer : MonoBehaviour, ICombatEffectContainer
{
	[SerializeField]
	private CombatSource m_combatSource;
	[SerializeField]
	private Transform m_effects;
	[SerializeField]
	private CombatCategory m_category;
	[SerializeField]
	private CombatStage m_stage;
	[SerializeField]
	private bool m_isBlockable;
	[SerializeField]
	private bool m_isInterceptable;

	private Controller m_controller;

	public CombatEffectContainer()
	{
	}

	private Controller Controller
	{
		get { return m_controller; }
	}

	private void Start()
	{
		// The search begins at the parent transform rather than at this object.
		m_controller = transform.parent.GetParent<Controller>();
	}

	public void Apply(CombatTarget a_target, Transform a_origin)
	{
		CombatEffect.Apply(this, a_target, a_origin);
	}

	public Targetable Source
	{
		get { return m_controller.GetComponent<Targetable>(); }
	}

	public Model Model
	{
		get { return m_controller.Model; }
	}

	public EffectSet EffectSet
	{
		get { return m_controller.EffectSet; }
	}

	public System.Collections.Generic.IEnumerable<CombatEffect> CombatEffects
	{
		// The effects are the CombatEffect children of m_effects, or of this object's own
		// transform when m_effects is unassigned.
		get { return (m_effects != null ? m_effects : transform).GetChildren<CombatEffect>(); }
	}

	public CombatSource CombatSource
	{
		get { return m_combatSource; }
	}

	public CombatSourceInfo CombatSourceInfo
	{
		// Recomputed on every access from the current source and m_combatSource.
		get { return CombatUtils.GetCombatSourceInfo(Source, m_combatSource); }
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
