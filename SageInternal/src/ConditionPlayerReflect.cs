/*
 * Passes while the context player's combat Reflect value is above zero.
 */
using UnityEngine;

public class ConditionPlayerReflect : Condition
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

		return playerController.Combat.Reflect > 0;
	}
}
