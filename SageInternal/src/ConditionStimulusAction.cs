/*
 * Passes when the actor's active stimulus is an action stimulus with the same action instance and
 * event as those configured.
 */
using System;

using UnityEngine;

public class ConditionStimulusAction : Condition
{
	[SerializeField]
	private BehaviourUtils.Context m_context;
	[SerializeField]
	private Action m_actionInstance;
	[SerializeField]
	private ActionEvent m_event;

	protected override bool Check()
	{
		GameObject context = BehaviourUtils.GetContext(this, m_context);
		if (context == null)
			return false;

		Actor actor = context.GetComponent<Actor>();
		if (actor == null)
			return false;

		StimulusAction stimulus = actor.ActiveStimulus as StimulusAction;
		if (stimulus == null)
			return false;

		// This compares references, so another instance of the same action type does not match.
		if (m_actionInstance != stimulus.Action)
			return false;

		// The action and the event must both match.
		if (m_event != stimulus.Event)
			return false;

		return true;
	}
}
