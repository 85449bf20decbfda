/*
 * Returns the context object's AIController PoliteCombat flag, and fails if there is no
 * AIController.
 */
using UnityEngine;

public class ConditionPoliteCombat : Condition
{
	[SerializeField]
	private BehaviourUtils.Context m_context;

	protected override bool Check()
	{
		GameObject context = BehaviourUtils.GetContext(this, m_context);
		if (context == null)
			return false;

		AIController controller = context.GetComponent<AIController>();
		if (controller == null)
			return false;

		return controller.PoliteCombat;
	}
}
