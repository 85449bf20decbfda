/*
 * Reads the context object's Controller ForceBlock flag, and fails if the object or its Controller
 * is missing.
 */
using UnityEngine;

public class ConditionForceBlock : Condition
{
	[SerializeField]
	private BehaviourUtils.Context m_context;

	protected override bool Check()
	{
		GameObject context = BehaviourUtils.GetContext(this, m_context);
		if (context == null)
			return false;

		Controller controller = context.GetComponent<Controller>();
		if (controller == null)
			return false;

		return controller.ForceBlock;
	}
}
