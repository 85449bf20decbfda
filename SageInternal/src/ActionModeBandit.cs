using UnityEngine;

/// <summary>
/// Chooses melee or ranged mode each frame from health and whether the manager allows this bandit
/// close to its target.
/// </summary>
public class ActionModeBandit : Action
{
	[SerializeField]
	private float m_healthRatio = 0.6f;		// The health at which to determine whether we're in Melee or Ranged

	private AIController Controller
	{
		get { return Actor.GetComponent<AIController>(); }
	}

	private SageController Animator
	{
		get { return Controller.Animator; }
	}

	private Targetable Targetable
	{
		get { return Actor.GetComponent<Targetable>(); }
	}

	private Destroyable Destroyable
	{
		get { return Actor.GetComponent<Destroyable>(); }
	}

	public override bool Process()
	{
		if(!base.Process())
		{
			return false;
		}

		// If Kara isn't locked on to me, choose melee/ranged based on impolite vs polite system
		AIController controller = Controller;
		AIMode mode = controller.Mode;
		Targetable target = controller.Target;

		// A bandit the manager says is looking to attack keeps its current mode.
		if(target != null && !AIManager.Instance.IsCombatantLookingToAttack(target, controller))
		{
			mode = AIMode.Ranged;

			if(controller.PoliteCombat)
			{
				Destroyable destroyable = Destroyable;

				// Polite combatants go melee only at or above the health ratio (default 0.6) and
				// only if given a place in the inner circle.
				if(destroyable != null && destroyable.HealthRatio >= m_healthRatio &&
					AIManager.Instance.CanCombatantBeInInnerCircle(target, controller))
				{
					mode = AIMode.Melee;
				}
			}
			else
			{
				mode = AIMode.Melee;
			}
		}

		if(mode != controller.Mode)
		{
			controller.Mode = mode;
			// The animator only gets two values: mode 0 maps to 0, any other mode to 1.
			Animator.SetFloat("Mode", (int)mode == 0 ? 0.0f : 1.0f);
		}

		return true;
	}
}
