/*
 * Applies effects on activation and deactivates, reverting them, once the tracked effect's Amount
 * becomes greater than Effect.Value.
 */
using UnityEngine;

public class CombatBuffTracked : CombatBuff
{
	public CombatBuffTracked(CombatEffectBuffTracked a_effect, Controller a_targetController) : base(a_effect, a_targetController)
	{
	}

	protected new CombatEffectBuffTracked Effect
	{
		get { return base.Effect as CombatEffectBuffTracked; }
	}

	protected override void OnActivate()
	{
		ApplyEffects();
	}

	protected override void OnDeactivate()
	{
		RevertEffects();
	}

	protected override void OnUpdate()
	{
		if (Effect.TrackEffect.Amount > Effect.Value)
		{
			Deactivate();
		}
	}

	private void OnHitBy(ICombatEffectContainer a_container, Targetable a_target, bool a_blocked)
	{
		Deactivate();
	}
}
