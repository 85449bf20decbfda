using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Collects the conditions on direct children only, once at Start, so children added later are not
/// seen.
/// </summary>
public abstract class ConditionGroup : Condition
{
	private List<Condition> m_conditions = new List<Condition>();

	protected List<Condition> Conditions { get { return m_conditions; } }

	protected override void Start()
	{
		base.Start();

		List<Condition> buttonConditions = new List<Condition>();
		foreach (Transform child in transform)
		{
			Condition condition = child.GetComponent<Condition>();
			if (condition != null)
			{
				ConditionInputButton inputCondition = condition as ConditionInputButton;
				// Input conditions that show a prompt are moved to the end, so the other checks
				// run before them and set up the prompt last.
				if (inputCondition != null && inputCondition.ShowUIPrompt)
				{
					// Assumption - Only 1 visual prompt per group and it will be part of the top level conditions
					buttonConditions.Add(condition);
				}
				else
				{
					m_conditions.Add(condition);
				}
			}
		}

		// The input conditions need to be put at the end
		m_conditions.AddRange(buttonConditions);
	}

	/// <summary>
	/// Searches breadth-first by one level: direct conditions come before any nested group, and the
	/// result is null if nothing matches.
	/// </summary>
	public T GetCondition<T>() where T : Condition
	{
		// First check for children

		for (int i = 0; i < m_conditions.Count; ++i)
		{
			T condition = m_conditions[i] as T;
			if (condition != null)
				return condition;
		}

		// Then check descendants

		for (int i = 0; i < m_conditions.Count; ++i)
		{
			ConditionGroup group = m_conditions[i] as ConditionGroup;
			if (group != null)
			{
				T condition = group.GetCondition<T>();
				if (condition != null)
					return condition;
			}
		}

		return default(T);
	}
}
