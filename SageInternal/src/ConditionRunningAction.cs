/*
 * Passes when a given action instance is running, or when the context actor runs an action of a
 * named type, or both.
 */
using System;

using UnityEngine;

public class ConditionRunningAction : Condition
{
	[SerializeField]
	private BehaviourUtils.Context m_context;
	[SerializeField]
	private Action m_actionInstance;
	[SerializeField]
	private string m_actionTypeName;

	private Type m_actionType;

	/// <summary>
	/// Resolves the type name once; if it does not resolve, only the instance check remains.
	/// </summary>
	private void Awake()
	{
		if (!string.IsNullOrEmpty(m_actionTypeName))
			m_actionType = Type.GetType(m_actionTypeName);
	}

	protected override bool Check()
	{
		GameObject context = BehaviourUtils.GetContext(this, m_context);
		if (context == null)
			return false;

		// With neither an instance nor a resolved type set, there is nothing to test, so it fails.
		if (m_actionInstance == null && m_actionType == null)
			return false;

		// The instance is checked on its own, not against the context actor.
		if (m_actionInstance != null && !m_actionInstance.IsRunning)
			return false;

		Actor actor = context.GetComponent<Actor>();
		if (actor == null)
			return false;

		if (m_actionType != null && actor.GetRunningAction(m_actionType) == null)
			return false;

		return true;
	}
}
