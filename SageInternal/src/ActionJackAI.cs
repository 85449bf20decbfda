/*
 * Applies this object's combat effects to the actor's own Targetable for as long as the action
 * runs. Begin applies them and keeps the returned mask, and Complete reverts them using that same
 * mask.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActionJackAI : Action, ICombatEffectContainer
{
	[SerializeField]
	private Transform m_effects;

	private int m_effectMask;

	CombatCategory ICombatEffectContainer.Category => default(CombatCategory);

	CombatStage ICombatEffectContainer.Stage => default(CombatStage);

	private AIController Controller => base.Actor.GetComponent<AIController>();

	private Targetable Targetable => base.Actor.GetComponent<Targetable>();

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}
		// The mask records what Apply applied so Complete can revert exactly that set.
		m_effectMask = CombatEffect.Apply(this, new CombatTarget(Targetable), base.Actor.transform);
		return true;
	}

	public override void Complete()
	{
		CombatEffect.Revert(this, new CombatTarget(Targetable), m_effectMask);
		base.Complete();
	}

	public Targetable Source => Targetable;

	public Model Model => Controller.Model;

	public EffectSet EffectSet => Controller.EffectSet;

	/// <summary>
	/// The effects are the CombatEffect children of m_effects, or of this object when m_effects is
	/// unset.
	/// </summary>
	public IEnumerable<CombatEffect> CombatEffects => ObjectUtils.GetChildren<CombatEffect>(m_effects != null ? m_effects : base.transform);

	public CombatSourceInfo CombatSourceInfo => null;

	public bool IsBlockable => false;

	public bool IsInterceptable => false;
}
