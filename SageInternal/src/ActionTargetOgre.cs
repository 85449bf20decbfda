using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Special behaviour for the <c>Ogre</c> <c>Combatant</c> to find
/// a corpse to eat if one is available or a target to
/// attack; prioritizes eating.
/// </summary>
#if UNITY_EDITOR
[AddComponentMenu("Bluefen Studio/Action/AI/Target/Ogre")]
#endif
public class ActionTargetOgre : Action
{
	[SerializeField] private ActionFeastOgre m_feastAction;
	[SerializeField] private float m_feastRange = 10.0f;

	private NavMeshPath m_path;

	private AIController Controller { get { return Actor.GetComponent<AIController>() as AIController; } }
	private Targetable Targetable { get { return Actor.GetComponent<Targetable>() as Targetable; } }
	private NavMeshAgent NavMeshAgent { get { return Actor.GetComponent<NavMeshAgent>() as NavMeshAgent; } }

	protected override void Awake()
	{
		base.Awake();
		m_path = new NavMeshPath();
	}

	public override bool Process()
	{
		if( !base.Process() ) {
			return false;
		}

		Targetable target = null;
		if( Game.Instance.ActiveGameState is GameState_Level_Play ) {
			bool isEating = m_feastAction.Check();
			if( isEating ) {
				target = FindFeastTarget();
			}

			if( !isEating || target == null ) {
				target = FindCombatTarget();
			}
		}

		AIController controller = Controller;
		controller.Target = target;
		controller.CanAttackTarget = Actor.GetRunningAction<ActionHit>() == null;

		return true;
	}

	public override void Complete()
	{
		Controller.Target = null;

		base.Complete();
	}

	private Targetable FindFeastTarget()
	{
		Targetable targetable = Targetable;
		AIController controller = Controller;
		NavMeshAgent navMeshAgent = NavMeshAgent;

		Targetable closestTarget = null;
		float minDist = float.MaxValue;

		List<Targetable> targetables = targetable.EnumerateWithinRadius( 100, TeamType.All );
		foreach( Targetable potentialTarget in targetables ) {
			Destroyable destroyable = potentialTarget.GetComponent<Destroyable>();
			if( destroyable != null && destroyable.IsDead ) {
				Controller targetController = potentialTarget.GetComponent<Controller>() as Controller;
				if( targetController != null && ( targetController.CreatureType & ( CreatureType.None | CreatureType.Boss ) ) == 0 ) {
					float distance = targetable.Distance( potentialTarget );
					if( distance < m_feastRange ) {
						if( AIManager.Instance.CanCombatantAttack( potentialTarget, controller ) ) {
							if( closestTarget == null || distance < minDist ) {
								// Check navigability regardless
								if( navMeshAgent.CalculatePath( potentialTarget.transform.position, m_path ) && m_path.status == NavMeshPathStatus.PathComplete ) {
									closestTarget = potentialTarget;
									minDist = distance;
								}
							}
						}
					}
				}
			}
		}

		return closestTarget;
	}

	private Targetable FindCombatTarget()
	{
		Targetable targetable = Targetable;
		AIController controller = Controller;

		Targetable currentTarget = controller.Target;
		Targetable closestTarget = null;
		float minDist = float.MaxValue;

		// NB: necessary to add sight range and hysteresis to radius check to make sure
		//	   target on current team is found. failure causes target thrashing as bosses
		//	   begin targeting other ogres before resetting to original target
		List<Targetable> targetables = targetable.EnumerateWithinRadius( controller.SightRange + controller.SightRangeHysteresis, targetable.GetOppositeTeam() );
		foreach( Targetable target in targetables ) {
			if( targetable.CanAttack( target ) ) {
				float distance = targetable.Distance( target );
				if( distance < controller.SightRange || target == currentTarget ) {
					if( closestTarget == null || ( distance < minDist && target.Team >= closestTarget.Team ) ) {
						closestTarget = target;
						minDist = distance;
					}
				}
			}
		}

		return closestTarget;
	}
}
