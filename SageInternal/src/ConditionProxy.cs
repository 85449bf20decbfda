/*
 * Passes on exactly the result of the referenced condition's DoCheck.
 */
using UnityEngine;

public class ConditionProxy : Condition
{
	[SerializeField]
	private Condition m_condition;

	protected override bool Check()
	{
		return m_condition.DoCheck();
	}
}
