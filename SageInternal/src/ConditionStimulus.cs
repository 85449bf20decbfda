/*
 * Passes when the context actor's active stimulus is of the named type or derives from it.
 */
using System;

using UnityEngine;

public class ConditionStimulus : Condition
{
	[SerializeField]
	private BehaviourUtils.Context m_context;
	[SerializeField]
	private string m_stimulusTypeName;

	private Type m_stimulusType;

	private void Awake()
	{
		// The type is resolved once at Awake and cached for every check.
		if (!string.IsNullOrEmpty(m_stimulusTypeName))
			m_stimulusType = Type.GetType(m_stimulusTypeName);
	}

	protected override bool Check()
	{
		GameObject context = BehaviourUtils.GetContext(this, m_context);
		if (context == null)
			return false;

		Actor actor = context.GetComponent<Actor>();
		if (actor == null)
			return false;

		Stimulus stimulus = actor.ActiveStimulus;
		if (stimulus == null)
			return false;

		// IsAssignableFrom lets derived stimulus types match. If the name was empty or did not
		// resolve, this always fails.
		return (m_stimulusType != null && m_stimulusType.IsAssignableFrom(stimulus.GetType()));
	}
}
