/*
 * Passes while the context object's Controller has a nonzero IgnoreHits value.
 */
using UnityEngine;

public class ConditionIgnoreHits : Condition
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

		return controller.IgnoreHits != 0;
	}
}
