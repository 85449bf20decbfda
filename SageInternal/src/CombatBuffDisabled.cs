/*
 * Applies effects on activation and deactivates as soon as the target no longer reports the
 * disabled state named by the effect. Any other State value never ends the buff from here.
 */
using UnityEngine;

public class CombatBuffDisabled : CombatBuff
{
	public CombatBuffDisabled(CombatEffectBuffDisabled a_effect, Controller a_targetController) : base(a_effect, a_targetController)
	{
	}

	protected new CombatEffectBuffDisabled Effect
	{
		get { return base.Effect as CombatEffectBuffDisabled; }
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
		switch (Effect.State)
		{
		case DisabledState.Stunned:
			if (!TargetController.IsStunned(0.0f))
			{
				Deactivate();
			}
			break;
		case DisabledState.Prone:
			if (!TargetController.IsProne(0.0f))
			{
				Deactivate();
			}
			break;
		case DisabledState.Frozen:
			if (!TargetController.IsFrozen(0.0f))
			{
				Deactivate();
			}
			break;
		}
	}
}
