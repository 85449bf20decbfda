/*
 * Resolves the GameObject that a behaviour condition or action works on. The actor's own object is
 * used for Self, and the target held by the actor's controller is used for Target.
 */
using UnityEngine;

using Domain;

public static class BehaviourUtils
{
	public enum Context
	{
		Self,
		Target,
	}

	public static Actor GetActor(Condition a_condition)
	{
		return GetAction(a_condition).Actor;
	}

	public static Action GetAction(Condition a_condition)
	{
		// If the owner is not an Action, the result is null, and GetActor and GetContext then
		// dereference that null.
		return a_condition.Owner as Action;
	}

	public static GameObject GetContext(Condition a_condition, Context a_context)
	{
		return GetContext(GetActor(a_condition).gameObject, a_context);
	}

	public static GameObject GetContext(Action a_action, Context a_context)
	{
		return GetContext(a_action.Actor.gameObject, a_context);
	}

	public static GameObject GetContext(GameObject a_this, Context a_context)
	{
		switch (a_context)
		{
			case Context.Self:
				return a_this;
			case Context.Target:
				// Only AI and Reaper controllers supply a target. Any other controller, a missing
				// controller or a null target yields null.
				Controller controller = a_this.GetComponent<Controller>();

				AIController aiController = controller as AIController;
				if (aiController != null)
				{
					Targetable targeter = aiController.Target;
					return targeter != null ? targeter.gameObject : null;
				}

				ReaperController reaperController = controller as ReaperController;
				if (reaperController != null)
				{
					Targetable targeter = reaperController.Target;
					return targeter != null ? targeter.gameObject : null;
				}

				return null;

			// Thrown for any Context value added later without a case here.
			default:
				throw new System.NotImplementedException();
		}
	}
}
