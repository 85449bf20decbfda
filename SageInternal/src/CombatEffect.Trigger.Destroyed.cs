/*
 * Fires the trigger when the target's Destroyable reports that it has been destroyed, subscribing
 * in Apply and unsubscribing in Revert.
 */
using UnityEngine;

public class CombatEffectTriggerDestroyed : CombatEffectTrigger
{
	protected override void Apply(CombatEffect.ApplyContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			Destroyable l_destroyable = a_context.Target.Targetable.GetComponent<Destroyable>();
			if (l_destroyable != null)
			{
				l_destroyable.OnDestroyed += OnDestroyed;
			}
		}
	}

	protected override void Revert(CombatEffect.RevertContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			Destroyable l_destroyable = a_context.Target.Targetable.GetComponent<Destroyable>();
			if (l_destroyable != null)
			{
				l_destroyable.OnDestroyed -= OnDestroyed;
			}
		}
	}

	private void OnDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
	{
		// Destruction with no container is ignored, because the container supplies the source
		// whose transform becomes the origin.
		if (a_container != null)
		{
			Targetable l_targetable = a_destroyable.GetComponent<Targetable>();

			Trigger(a_container, l_targetable, a_container.Source.transform);
		}
	}
}
