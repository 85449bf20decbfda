using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Special behaviour for the <c>Lich</c> <c>Combatant</c> to find
/// a corpse to sacrifice if one is available or a target to
/// attack; prioritizes sacrificing.
/// </summary>
#if UNITY_EDITOR
[AddComponentMenu( "Bluefen Studio/Action/AI/Target/Lich" )]
#endif
public class ActionTargetLich : Action
{
	[SerializeField] private ActionSacrificeLich m_sacrificeAction;
	[SerializeField] private float m_sacrificeRange = 10.0f;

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
			bool isSacrificing = m_sacrificeAction.Check();
			if( isSacrificing && NavMeshAgent.enabled ) {
				target = FindSacrificeTarget();
			}

			if( !isSacrificing || target == null ) {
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

	private Targetable FindSacrificeTarget()
	{
		Targetable targetable = Targetable;
		NavMeshAgent navMeshAgent = NavMeshAgent;

		Targetable closestTarget = null;
		float minDist = float.MaxValue;

		List<Targetable> targetables = targetable.EnumerateWithinRadius( 100, targetable.Team );
		foreach( Targetable potentialTarget in targetables ) {
			Destroyable destroyable = potentialTarget.GetComponent<Destroyable>();
			if( destroyable != null && !destroyable.IsDead ) {
				Controller controller = potentialTarget.GetComponent<Controller>() as Controller;
				if( controller != null ) {
					float distance = targetable.Distance( potentialTarget );
					if( distance < m_sacrificeRange ) {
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
		//	   target on current team is found. failure causes target thrashing as liches
		//	   begin targeting other liches before resetting to original target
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
