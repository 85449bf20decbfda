/*
 * Exposes the move speed of a target's Controller as a modifiable stat, or null when the target
 * has no Controller.
 */
using UnityEngine;

public class CombatEffectStatMoveSpeed : CombatEffectStat
{
	protected override string Name
	{
		get { return "Move Speed"; }
	}

	protected override ModifiableFloat Get(Targetable a_target)
	{
		Controller l_controller = a_target.GetComponent<Controller>();
		if (l_controller != null)
		{
			return l_controller.MoveSpeed;
		}

		return null;
	}
}
