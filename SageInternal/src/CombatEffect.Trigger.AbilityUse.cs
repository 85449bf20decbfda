/*
 * Fires the trigger when the target's PlayerController reports an ability use, subscribing in
 * Apply and unsubscribing in Revert. The ability serves as the container, and the transform of its
 * source serves as the origin.
 */
using UnityEngine;

public class CombatEffectTriggerAbilityUse : CombatEffectTrigger
{
	protected override void Apply(CombatEffect.ApplyContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			PlayerController l_playerController = a_context.Target.Targetable.GetComponent<PlayerController>();
			if (l_playerController != null)
			{
				l_playerController.OnAbilityUse += OnAbilityUse;
			}
		}
	}

	protected override void Revert(CombatEffect.RevertContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			PlayerController l_playerController = a_context.Target.Targetable.GetComponent<PlayerController>();
			if (l_playerController != null)
			{
				l_playerController.OnAbilityUse -= OnAbilityUse;
			}
		}
	}

	private void OnAbilityUse(Ability a_ability, Targetable a_target)
	{
		Trigger(a_ability, a_target, a_ability.Source.transform);
	}
}
