/*
 * Passes when any child condition passes, and also when there are no children.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConditionOR : ConditionGroup
{
	protected override bool Check()
	{
		List<Condition> conditions = Conditions;
		if (conditions.Count == 0)
			return true;

		bool predicate = false;
		
		for (int i = 0; i < conditions.Count; ++i)
		{
			Condition c = conditions[i];
			predicate |= c.DoCheck();
			// Returns at the first child that passes, skipping the rest.
			if (predicate)
				return true;
		}
		return predicate;	
	}
}
