/*
 * Passes when the context actor's active stimulus is an event stimulus whose event string equals
 * the configured one.
 */
using UnityEngine;

public class ConditionStimulusEvent : Condition
{
	[SerializeField]
	private BehaviourUtils.Context m_context;
	[SerializeField]
	private string m_event;

	protected override bool Check()
	{
		GameObject context = BehaviourUtils.GetContext(this, m_context);
		if (context == null)
			return false;

		Actor actor = context.GetComponent<Actor>();
		if (actor == null)
			return false;

		StimulusEvent stimulus = actor.ActiveStimulus as StimulusEvent;
		if (stimulus == null)
			return false;

		// String equality is exact and case-sensitive.
		return (stimulus.Event == m_event);
	}
}
