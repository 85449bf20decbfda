/*
 * Fires the trigger when the target's Controller reports a hit it received. The hit must match the
 * configured blocked and block-breaker flags, unless m_triggerAlways is set.
 */
using UnityEngine;

public class CombatEffectTriggerHitBy : CombatEffectTrigger
{
	[UnityEngine.SerializeField]
	private bool m_triggerAlways;

	[UnityEngine.SerializeField]
	private bool m_triggerWhenBlocked;

	[UnityEngine.SerializeField]
	private bool m_triggerWhenBlockBreaker;

	protected override void Apply(CombatEffect.ApplyContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			Controller l_controller = a_context.Target.Targetable.GetComponent<Controller>();
			if (l_controller != null)
			{
				l_controller.OnHitBy += OnHitBy;
			}
		}
	}

	protected override void Revert(CombatEffect.RevertContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			Controller l_controller = a_context.Target.Targetable.GetComponent<Controller>();
			if (l_controller != null)
			{
				l_controller.OnHitBy -= OnHitBy;
			}
		}
	}

	private void OnHitBy(ICombatEffectContainer a_container, Targetable a_target, bool a_blocked, bool a_blockBreaker)
	{
		// Both flags must match exactly. For example, with blocked true and block-breaker false,
		// the trigger fires only for a blocked hit that did not break the block.
		if (m_triggerAlways || (m_triggerWhenBlocked == a_blocked && m_triggerWhenBlockBreaker == a_blockBreaker))
		{
			Trigger(a_container, a_target, a_container.Source.transform);
		}
	}
}
