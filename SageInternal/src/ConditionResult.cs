/*
 * Passes when the referenced action exposes IActionResult and its Result is true.
 */
using System;

using UnityEngine;

public class ConditionResult : Condition
{
	[SerializeField]
	private Action m_from;

	protected override bool Check()
	{
		// A null reference, or an action without IActionResult, gives null here and fails.
		IActionResult actionResult = m_from as IActionResult;
		if (actionResult == null)
			return false;

		return actionResult.Result;
	}
}
