/*
 * Fires the trigger when a chosen buff effect is added to or removed from the target's Controller,
 * with m_category selecting which. Apply and Revert use the same switch, so the event that is
 * unsubscribed matches the one that was subscribed, provided m_category does not change in
 * between.
 */
using UnityEngine;

public class CombatEffectTriggerBuff : CombatEffectTrigger
{
	public enum BuffEvent
	{
		Added,
		Removed
	}

	[UnityEngine.SerializeField]
	private CombatEffectTriggerBuff.BuffEvent m_category;

	[UnityEngine.SerializeField]
	private CombatEffectBuff m_buffEffect;

	protected override void Apply(CombatEffect.ApplyContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			Controller l_controller = a_context.Target.Targetable.GetComponent<Controller>();
			if (l_controller != null)
			{
				switch (m_category)
				{
					case CombatEffectTriggerBuff.BuffEvent.Added: l_controller.OnBuffAdded += OnBuff; break;
					case CombatEffectTriggerBuff.BuffEvent.Removed: l_controller.OnBuffRemoved += OnBuff; break;
				}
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
				switch (m_category)
				{
					case CombatEffectTriggerBuff.BuffEvent.Added: l_controller.OnBuffAdded -= OnBuff; break;
					case CombatEffectTriggerBuff.BuffEvent.Removed: l_controller.OnBuffRemoved -= OnBuff; break;
				}
			}
		}
	}

	private void OnBuff(CombatBuff a_buff, Controller a_controller)
	{
		// Only buffs whose effect is the configured m_buffEffect count. The buffed controller's
		// Targetable is both the target and, through its transform, the origin.
		if (a_buff.Effect == m_buffEffect)
		{
			Targetable l_targetable = a_controller.GetComponent<Targetable>();

			Trigger(a_buff.Effect, l_targetable, l_targetable.transform);
		}
	}
}
