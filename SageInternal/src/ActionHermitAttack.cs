/*
 * Passes Begin, Process and Complete straight to the base Action and adds no behaviour. It exposes
 * the hermit controller, its model's animator and the actor's Targetable as private accessors.
 */
using UnityEngine;

public class ActionHermitAttack : Action
{
	HermitController Controller { get { return Actor.GetComponent<HermitController>(); } }

	SageController Animator { get { return Controller.Model.Animator; } }

	Targetable Targetable { get { return Actor.GetComponent<Targetable>(); } }

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}

		return true;
	}

	public override bool Process()
	{
		if (!base.Process())
		{
			return false;
		}

		return true;
	}

	public override void Complete()
	{
		base.Complete();
	}
}
