/*
 * Knocks down a target that has a Controller for m_duration (default 2), passing this effect's
 * container along. Other targets are ignored.
 */
using UnityEngine;

public class CombatEffectKnockdown : CombatEffect
{
	[SerializeField] float m_duration = 2f;

	protected override void Apply(ApplyContext a_context)
	{
		if (a_context.Target.Targetable != null)
		{
			Controller controller = a_context.Target.Targetable.GetComponent<Controller>();
			if (controller != null)
				controller.Knockdown(Container, m_duration);
		}
	}

	public override string ToString()
	{
		return "Knocks the target down";
	}
}
