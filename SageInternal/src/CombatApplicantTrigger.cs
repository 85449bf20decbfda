/*
 * Applies effects to each Targetable whose colliders stay inside this trigger, and reverts them
 * when it leaves. Colliders reported by OnTriggerStay are collected, then processed and cleared in
 * the next FixedUpdate.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatApplicantTrigger : CombatApplicant
{
	private List<Targetable> m_appliedTo = new List<Targetable>();
	private List<Targetable> m_wasAppliedTo = new List<Targetable>();
	private List<Collider> m_collidersInTrigger = new List<Collider>();

	private void OnTriggerStay(Collider a_other)
	{
		if (!m_collidersInTrigger.Contains(a_other))
		{
			m_collidersInTrigger.Add(a_other);
		}
	}

	/// <summary>
	/// Targets in m_wasAppliedTo were present in the previous step and are not applied to again.
	/// Destroyed colliders are skipped.
	/// </summary>
	private void FixedUpdate()
	{
		foreach (Collider collider in m_collidersInTrigger)
		{
			if (collider)
			{
				Targetable target = TargetUtils.GetTargetable(collider);
				if (target != null)
				{
					if (!m_wasAppliedTo.Contains(target))
					{
						Apply(GetTarget(target), collider.transform);
					}
					m_appliedTo.Add(target);
				}
			}
		}
		m_collidersInTrigger.Clear();

		// A target seen last step but not this step has left, so it is reverted, unless it has
		// been destroyed. The current set then becomes the previous set for the next step.
		foreach (Targetable target in m_wasAppliedTo)
		{
			if (!m_appliedTo.Contains(target) && target)
			{
				Revert(GetTarget(target));
			}
		}
		m_wasAppliedTo.Clear();

		m_wasAppliedTo.AddRange(m_appliedTo);
		m_appliedTo.Clear();
	}
}
