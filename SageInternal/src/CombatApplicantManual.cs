/*
 * Exposes the protected Apply and Revert publicly, so calling code decides when effects are
 * applied and reverted.
 */
using UnityEngine;

public class CombatApplicantManual : CombatApplicant
{
	public void Apply(CombatTarget a_target, Transform a_origin)
	{
		base.Apply(a_target, a_origin);
	}

	public void Revert(CombatTarget a_target)
	{
		base.Revert(a_target);
	}
}
