/*
 * Base for buffs held on a target Controller. The owner calls Activate, then Update repeatedly,
 * then Deactivate. Subclasses put their behaviour in the OnActivate, OnUpdate and OnDeactivate
 * hooks, and use ApplyEffects and RevertEffects to apply or undo the buff effect's CombatEffects
 * on the target.
 */
using UnityEngine;

public abstract class CombatBuff
{
	private CombatEffectBuff m_effect;
	private Controller m_targetController;

	private int m_effectMask;

	public CombatBuff(CombatEffectBuff a_effect, Controller a_targetController)
	{
		m_effect = a_effect;
		m_targetController = a_targetController;
	}

	public bool IsActive
	{
		get { return m_targetController != null; }
	}

	public CombatEffectBuff Effect
	{
		get { return m_effect; }
	}

	protected Controller TargetController
	{
		get { return m_targetController; }
	}

	public void Activate()
	{
		OnActivate();
	}

	/// <summary>
	/// OnDeactivate runs before the controller is cleared because the hooks use TargetController.
	/// After this, IsActive is false and Update does nothing.
	/// </summary>
	public void Deactivate()
	{
		OnDeactivate();
		m_targetController = null;
	}

	public void Update()
	{
		if (m_targetController != null)
		{
			OnUpdate();
		}
	}

	protected virtual void OnActivate()
	{
	}

	protected virtual void OnDeactivate()
	{
	}

	protected virtual void OnUpdate()
	{
	}

	/// <summary>
	/// The origin is the transform of the buff effect's source. The returned mask is stored so that
	/// RevertEffects can undo this application.
	/// </summary>
	protected void ApplyEffects()
	{
		if (!m_effect.IgnoreShowCard)
		{
			Card.ShowCard(m_effect);
		}

		Targetable targetable = TargetController.GetComponent<Targetable>();

		m_effectMask = CombatEffect.Apply(Effect, new CombatTarget(targetable), Effect.Source.transform);
	}

	protected void RevertEffects()
	{
		Targetable targetable = TargetController.GetComponent<Targetable>();

		CombatEffect.Revert(Effect, new CombatTarget(targetable), m_effectMask);
	}
}
