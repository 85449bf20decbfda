/*
 * Fires the trigger when the target's Controller raises a named combat event equal to m_event,
 * subscribing in Apply and unsubscribing in Revert.
 */
using UnityEngine;

public class CombatEffectTriggerEvent : CombatEffectTrigger
{
	[UnityEngine.SerializeField]
	private string m_event;

	protected override void Apply(CombatEffect.ApplyContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			Controller l_controller = a_context.Target.Targetable.GetComponent<Controller>();
			if (l_controller != null)
			{
				l_controller.OnCombatEvent += OnCombatEvent;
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
				l_controller.OnCombatEvent -= OnCombatEvent;
			}
		}
	}

	private void OnCombatEvent(ICombatEffectContainer a_container, Controller a_controller, string a_event)
	{
		// The match is ordinal string equality, so case and spacing must be identical.
		if (a_event == m_event)
		{
			Targetable l_targetable = a_controller.GetComponent<Targetable>();
			Trigger(a_container, l_targetable, a_container.Source.transform);
		}
	}
}
