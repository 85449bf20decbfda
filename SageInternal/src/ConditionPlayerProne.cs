/*
 * Passes while the context player's combat Prone value is above zero.
 */
using UnityEngine;

public class ConditionPlayerProne : Condition
{
	[SerializeField]
	private BehaviourUtils.Context m_context;

	protected override bool Check()
	{
		GameObject context = BehaviourUtils.GetContext(this, m_context);
		if (context == null)
			return false;

		PlayerController playerController = context.GetComponent<PlayerController>();
		if (playerController == null)
			return false;

		return playerController.Combat.Prone > 0;
	}
}
