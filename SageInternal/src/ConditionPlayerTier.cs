/*
 * Passes when the context player's current combat tier equals the configured tier.
 */
using UnityEngine;

public class ConditionPlayerTier : Condition
{
	[SerializeField]
	private BehaviourUtils.Context m_context;
	[SerializeField]
	private int m_tier;

	protected override bool Check()
	{
		GameObject context = BehaviourUtils.GetContext(this, m_context);
		if (context == null)
			return false;

		PlayerController playerController = context.GetComponent<PlayerController>();
		if (playerController == null)
			return false;

		// An exact match: tier 2 does not satisfy a setting of 1.
		return playerController.Combat.CurrentTier == m_tier;
	}
}
