/*
 * Passes when the context object has line of sight to a second object found relative to it. Both
 * objects need a Targetable.
 */
using UnityEngine;

public class ConditionLOS : Condition
{
	[SerializeField]
	private BehaviourUtils.Context m_context;
	[SerializeField]
	private BehaviourUtils.Context m_contextsContext = BehaviourUtils.Context.Target;

	protected override bool Check()
	{
		GameObject context = BehaviourUtils.GetContext(this, m_context);
		if (context == null)
			return false;

		// Resolved from the first context, so the default Target means that object's own target.
		GameObject contextsContext = BehaviourUtils.GetContext(context, m_contextsContext);
		if (contextsContext == null)
			return false;

		Targetable contextTargetable = context.GetComponent<Targetable>();
		Targetable contextsContextTargetable = contextsContext.GetComponent<Targetable>();
		if (contextTargetable == null || contextsContextTargetable == null)
			return false;

		return contextTargetable.LOS(contextsContextTargetable);
	}
}
