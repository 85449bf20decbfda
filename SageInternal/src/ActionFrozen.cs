/*
 * Freezes the actor by setting the animator's global speed to 0 and triggering Idle after the base
 * disabled setup, with frozen_start and frozen_stop effects. Complete restores speed 1 before the
 * base cleanup.
 */
using UnityEngine;

public class ActionFrozen : ActionDisabled
{
	protected override string StartEffect { get { return "frozen_start"; } }

	protected override string StopEffect { get { return "frozen_stop"; } }

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}

		var animator = Animator;
		if (animator != null)
		{
			animator.SetGlobalSpeed(0.0f);
			animator.SendMessage("Trigger", "Idle");
		}

		return true;
	}

	public override void Complete()
	{
		var animator = Animator;
		if (animator != null)
		{
			animator.SetGlobalSpeed(1.0f);
		}

		base.Complete();
	}
}
