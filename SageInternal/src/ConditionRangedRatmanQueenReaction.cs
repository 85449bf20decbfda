/*
 * Passes when the context actor is running a ranged ratman queen reaction action that is in one of
 * the enabled phases.
 */
using UnityEngine;

public class ConditionRangedRatmanQueenReaction : Condition
{
	[SerializeField]
	private BehaviourUtils.Context m_context;
	[SerializeField]
	private bool m_push;
	[SerializeField]
	private bool m_pull;
	[SerializeField]
	private bool m_stop;

	protected override bool Check()
	{
		GameObject context = BehaviourUtils.GetContext(this, m_context);
		if (context == null)
			return false;

		Actor contextActor = context.GetComponent<Actor>();
		if (contextActor == null)
			return false;

		ActionRangedRatmanQueenReaction contextAction = contextActor.GetRunningAction<ActionRangedRatmanQueenReaction>();
		if (contextAction == null)
			return false;

		// The flags combine as OR; with all three off, the condition always fails.
		if (m_push && contextAction.IsPushing)
			return true;

		if (m_pull && contextAction.IsPulling)
			return true;

		if (m_stop && contextAction.IsStopping)
			return true;

		return false;
	}
}
