/*
 * Heals a target that has a Destroyable, by a flat amount or by a fraction of its maximum health.
 * The amount first passes through the source controller's ModifyHealOut and then through the
 * target controller's ModifyHealIn, each of which can change it by reference. Only after that is a
 * Heal record applied.
 */
using UnityEngine;

public class CombatEffectHeal : CombatEffect
{
	[SerializeField] float m_amount;
	[SerializeField] bool m_isRatioOfTargetHealth;

	protected override void Apply(ApplyContext a_context)
	{
		Targetable target = a_context.Target.Targetable;
		if (target != null)
		{
			Destroyable destroyable = target.GetComponent<Destroyable>();
			if (destroyable != null)
			{
				// With the ratio flag set, m_amount is a fraction: 0.25 on a max health of 200
				// heals 50.
				float amount = m_amount;
				if (m_isRatioOfTargetHealth)
					amount *= destroyable.CalculateMaxHealth();

				// Outgoing modifiers run before incoming ones, so the target sees the amount the
				// source has already adjusted.
				ICombatEffectContainer container = Container;
				Targetable source = container.Source;
				Controller sourceController = source.GetComponent<Controller>();
				if (sourceController != null)
				{
					Controller.ModifyHealDelegate modifyHeal = sourceController.ModifyHealOut;
					if (modifyHeal != null)
						modifyHeal(container, target, ref amount);
				}

				Controller targetController = destroyable.GetComponent<Controller>();
				if (targetController != null)
				{
					Controller.ModifyHealDelegate modifyHeal = targetController.ModifyHealIn;
					if (modifyHeal != null)
						modifyHeal(container, target, ref amount);
				}

				// A final amount of exactly zero skips ApplyHeal; a negative amount is still
				// passed on.
				if (amount != 0)
				{
					Destroyable.Heal heal = new Destroyable.Heal
					{
						Container = Container,
						Amount = amount,
					};
					destroyable.ApplyHeal(heal);
				}
			}
		}
	}

	public override string ToString()
	{
		return "Heals " + m_amount + " damage on target";
	}
}
