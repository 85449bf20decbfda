/*
 * Applies effects on activation and keeps them until the target controller first raises OnHitBy,
 * which deactivates the buff and reverts them. There is no time limit.
 */
using UnityEngine;

public class CombatBuffUnharmed : CombatBuff
{
	public CombatBuffUnharmed(CombatEffectBuffUnharmed a_effect, Controller a_targetController) : base(a_effect, a_targetController)
	{
	}

	protected new CombatEffectBuffUnharmed Effect
	{
		get { return base.Effect as CombatEffectBuffUnharmed; }
	}

	protected override void OnActivate()
	{
		TargetController.OnHitBy += OnHitBy;

		ApplyEffects();
	}

	protected override void OnDeactivate()
	{
		TargetController.OnHitBy -= OnHitBy;

		RevertEffects();
	}

	private void OnHitBy(ICombatEffectContainer a_container, Targetable a_target, bool a_blocked, bool a_blockBreaker)
	{
		Deactivate();
	}
}
