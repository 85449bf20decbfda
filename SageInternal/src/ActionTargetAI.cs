using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Standard behaviour for a <c>Combatant</c> to find a
/// target of the opposite team to attack.
/// </summary>
#if UNITY_EDITOR
[AddComponentMenu( "Bluefen Studio/Action/AI/Target/Standard" )]
#endif
public class ActionTargetAI : Action
{
	[SerializeField] private bool m_canAttackTarget = true;

	private AIController Controller { get { return Actor.GetComponent<AIController>() as AIController; } }
	private Targetable Targetable { get { return Actor.GetComponent<Targetable>() as Targetable; } }

	public override bool Process()
	{
		if( !base.Process() ) {
			return false;
		}

		Targetable targetable = Targetable;
		AIController controller = Controller;

		Targetable closestTarget = null;
		float minDist = float.MaxValue;

		// Target finding only operates during levels
		if( Game.Instance.ActiveGameState is GameState_Level_Play ) {
			// Find highest priority target
			List<Targetable> targetables = targetable.EnumerateAll( targetable.GetOppositeTeam() );
			foreach( Targetable target in targetables ) {
				if( targetable.CanAttack( target ) ) {
					float distance = targetable.Distance( target );
					if( closestTarget == null || ( distance < minDist && target.Team >= closestTarget.Team ) ) {
						closestTarget = target;
						minDist = distance;
					}
				}
			}
		}

		bool canAttack = m_canAttackTarget;
		Actor actor = Actor;
		if( actor.GetRunningAction<ActionHit>() != null || actor.GetRunningAction<ActionDisabled>() != null ) {
			canAttack = false;
		}

		controller.Target = closestTarget;
		controller.CanAttackTarget = canAttack;

		return true;
	}

	public override void Complete()
	{
		Controller.Target = null;

		base.Complete();
	}
}
