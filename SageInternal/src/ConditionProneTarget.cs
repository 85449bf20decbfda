/*
 * Passes when TargetUtils finds a target within the prone attack's range and angle in the
 * direction the player is steering.
 */
using System;

using UnityEngine;

public class ConditionProneTarget : Condition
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

		Vector2 axis = InputManager.Instance.GetRelativeAxis(InputAxis.Move);
		// Maps the 2D move input onto the ground plane, with y becoming z.
		Vector3 direction = new Vector3(axis.x, 0, axis.y).normalized;
		// With no move input, the normalized vector is zero, so this component's own forward is
		// used instead.
		if (direction.magnitude == 0.0f)
			direction = this.transform.forward;
		PlayerCombatAttack attack = playerController.Combat.ProneAttack;
		Targetable target = TargetUtils.FindTarget(playerController.GetComponent<Targetable>(), direction, attack.Range, attack.Angle, true);
		return target != null;
	}
}
