/*
 * Fires the trigger when the target's Controller enters the disabled state chosen by m_state:
 * stunned, prone or frozen. Apply and Revert switch on the same field to attach and detach one
 * handler.
 */
using UnityEngine;

public class CombatEffectTriggerDisabled : CombatEffectTrigger
{
	[UnityEngine.SerializeField]
	private DisabledState m_state;

	protected override void Apply(CombatEffect.ApplyContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			Controller l_controller = a_context.Target.Targetable.GetComponent<Controller>();
			if (l_controller != null)
			{
				// Any other DisabledState value matches no case, so no handler is attached.
				switch (m_state)
				{
					case DisabledState.Stunned: l_controller.OnStunned += OnDisabled; break;
					case DisabledState.Prone: l_controller.OnProne += OnDisabled; break;
					case DisabledState.Frozen: l_controller.OnFrozen += OnDisabled; break;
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
				switch (m_state)
				{
					case DisabledState.Stunned: l_controller.OnStunned -= OnDisabled; break;
					case DisabledState.Prone: l_controller.OnProne -= OnDisabled; break;
					case DisabledState.Frozen: l_controller.OnFrozen -= OnDisabled; break;
				}
			}
		}
	}

	private void OnDisabled(ICombatEffectContainer a_container, Controller a_controller)
	{
		// The disabled controller's Targetable is the target, and the container's source transform
		// is the origin.
		Trigger(a_container, a_controller.GetComponent<Targetable>(), a_container.Source.transform);
	}
}
