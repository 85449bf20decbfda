/*
 * Keeps the actor blocking. Begin sets the controller's block angle, triggers the Block animation,
 * fires "block_start" on the shield effect set and records both timestamps. Process can turn the
 * actor toward the move input, refreshes the current timestamp, and ends the block once the
 * condition fails. Complete zeroes the block angle, resets a player's attack, fires "block_stop"
 * and calls base.Complete.
 */
using UnityEngine;

public class ActionBlock : Action
{
	#region Data
	[SerializeField] ConditionAND m_blockCondition; // invalid without default
	/// <summary>
	/// Copied to Controller.BlockAngle in Begin and set back to 0 in Complete.
	/// </summary>
	[SerializeField] float m_blockAngle = 360.0f;
	/// <summary>
	/// Degrees per second for Quaternion.RotateTowards; zero or less turns rotation off. At 180 and
	/// 60 fps the actor turns at most 3 degrees per frame.
	/// </summary>
	[SerializeField] float m_rotationRate;
	#endregion

	#region Properties
	/// <summary>
	/// Both values come from Time.time. A block started at 10.0 and last refreshed at 11.5 has
	/// lasted 1.5 seconds.
	/// </summary>
	public float LastBlockingStartTime
	{
		get { return m_lastBlockingStartTime; }
	}
	public float LastBlockingCurrentTime
	{
		get { return m_lastBlockingCurrentTime; }
	}
	#endregion

	#region Execution
	Controller Controller
	{
		get { return Actor.GetComponent<Controller>(); }
	}
	SageController Animator
	{
		get { return Controller.Animator; }
	}

	public override bool Begin()
	{
		if (!base.Begin())
			return false;
	
		Controller controller = Controller;

		// set block angle
		controller.BlockAngle = m_blockAngle;

		// get shield
		EffectSet effectSet = controller.EffectSet;
		Model model = controller.Model;
		// Players use the effect set and model of the shield in their inventory instead of the
		// controller's own; if either is null, no block_start is fired.
		PlayerController playerController = controller as PlayerController;
		if (playerController != null)
		{
			effectSet = playerController.Inventory.Shield.EffectSet;
			model = playerController.Inventory.Shield.Model;
		}

		// trigger animation
		Animator.SendMessage("Trigger", "Block");
		// trigger shield block start
		if (effectSet != null && model != null)
		{
			effectSet.Trigger("block_start", model);
		}

		// block transition condition
		m_lastBlockingStartTime = Time.time;
		m_lastBlockingCurrentTime = Time.time;

		return true;
	}

	public override bool Process()
	{
		if (!base.Process())
			return false;

		if (m_rotationRate > 0f)
		{
			// read input direction
			Vector2 inputDirection = InputManager.Instance.GetRelativeAxis(InputAxis.Move);
			// Input is flattened onto the XZ plane. No input normalizes to length zero, so the
			// current forward is kept and LookRotation never gets a zero vector.
			Vector3 lookDirection = new Vector3(inputDirection.x, 0f, inputDirection.y).normalized;
			// keep current direction if there's no input
			if (lookDirection.magnitude == 0f)
				lookDirection = Actor.transform.forward;
			// rotate towards look direction
			Quaternion targetDirection = Quaternion.LookRotation(lookDirection);
			Quaternion currentDirection = Quaternion.RotateTowards(Actor.transform.rotation, targetDirection, m_rotationRate * Time.deltaTime);
			Actor.transform.rotation = currentDirection;
		}

		m_lastBlockingCurrentTime = Time.time;

		// A failed condition plays BlockEnd, completes the action and returns false.
		if (CheckBlockConditions() == false)
		{
			Animator.SendMessage("Trigger", "BlockEnd");
			Complete();
			return false;
		}

		return true;
	}

	public override void Complete ()
	{
		Controller controller = Controller;
		// clear block angle
		Controller.BlockAngle = 0f;

		m_lastBlockingCurrentTime = Time.time;

		// get shield
		EffectSet effectSet = controller.EffectSet;
		Model model = controller.Model;
		PlayerController playerController = controller as PlayerController;
		if (playerController != null)
		{
			// Only player controllers get their attack reset here.
			playerController.Combat.ResetAttack();
			effectSet = playerController.Inventory.Shield.EffectSet;
			model = playerController.Inventory.Shield.Model;
		}
		// trigger shield block end
		if (effectSet != null && model != null)
		{
			effectSet.Trigger("block_stop", model);
		}

		base.Complete();
	}

	bool CheckBlockConditions()
	{
		// A null condition counts as met, so the block then never ends here.
		return m_blockCondition == null || m_blockCondition.DoCheck();
	}

	void OnAnimationExit()
	{
		Complete();
	}

	float m_lastBlockingStartTime;
	float m_lastBlockingCurrentTime;
	#endregion
}
