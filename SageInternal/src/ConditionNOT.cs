/*
 * Passes only when every child condition fails, and also when there are no children.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConditionNOT : ConditionGroup
{
	protected override bool Check()
	{
		List<Condition> conditions = Conditions;
		if (conditions.Count == 0)
			return true;

		bool predicate = true;
		
		for (int i = 0; i < conditions.Count; ++i)
		{
			Condition c = conditions[i];
			predicate &= !c.DoCheck();
			// Returns as soon as one child passes, so the children after it are not checked.
			if (!predicate)
				return false;
		}
		return predicate;	
	}
}
