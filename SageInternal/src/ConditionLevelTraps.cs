/*
 * Passes while any Trap component can be found in the scene.
 */
using UnityEngine;

public class ConditionLevelTraps : Condition
{
	protected override bool Check()
	{
		return FindObjectOfType<Trap>() != null;
	}
}
