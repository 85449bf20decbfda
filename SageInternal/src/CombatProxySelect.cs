/*
 * After m_selectionDelay seconds have passed since engagement, applies effects to valid targets
 * from CombatManager's list in shuffled order, capped at m_max where 0 means no cap, and then
 * disengages.
 */
using UnityEngine;

public class CombatProxySelect : CombatProxy
{
	[SerializeField]
	private int m_max;

	[SerializeField]
	private float m_selectionDelay = 0.1f;

	private float m_time;

	private void Update()
	{
		if (Time.time - m_time > m_selectionDelay)
		{
			ApplyToSelection();
			Disengage();
		}
	}

	protected override void OnEngage()
	{
		m_time = Time.time;
	}

	private void ApplyToSelection()
	{
		System.Collections.Generic.List<Targetable> targets = CombatManager.Instance.Targets;
		targets.Shuffle();
		int affectedCount = 0;
		for (int i = 0; i < targets.Count; i++)
		{
			Targetable targetable = targets[i];
			if (IsTarget(targetable))
			{
				// affectedCount is compared before it increments. With m_max 2, the first two
				// valid targets pass at counts 0 and 1, and every later one sees a count of 2 or
				// more and is skipped.
				if (m_max != 0 && affectedCount++ >= m_max)
				{
					continue;
				}
				ApplyEffects(new CombatTarget(targetable), base.transform);
			}
		}
	}
}
