/*
 * Passes once the self action is ready and its actor was hit at or after the action's next
 * available time, at least 0.1 seconds ago.
 */
using UnityEngine;

public class ConditionFlamingSkin : Condition
{
	[SerializeField]
	private ActionSelfAI m_actionInstance;

	protected override bool Check()
	{
		if (m_actionInstance == null || !m_actionInstance.Check())
			return false;
		
		Actor actor = BehaviourUtils.GetActor(this);
		if (actor == null)
			return false;

		Controller controller = actor.GetComponent<Controller>();
		if (controller == null)
			return false;

		float lastHitTime = controller.LastHitByTime;
		// A hit that landed before the action became available again is ignored.
		if (lastHitTime < m_actionInstance.NextAvailableTime)
			return false;

		// Waits 0.1 seconds after the hit before passing.
		if (Time.time < (lastHitTime + 0.1f))
			return false;
		
		return true;
	}
}
