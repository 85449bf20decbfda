using UnityEngine;

/// <summary>
/// Spawn action for choosing and playing the appropriate
/// spawn animation.
/// </summary>
#if UNITY_EDITOR
[AddComponentMenu("Bluefen Studio/Action/AI/Special/Spawn")]
#endif
public class ActionSpawnAI : Action
{
	[SerializeField] private string[] m_animations;
	[SerializeField] private float m_moveToDestinationSpeed = 0.8f;

	private Transform m_destination;
	private bool m_isMovingToDestination;

	private AI AI { get { return Actor.GetComponent<AI>() as AI; } }
	private Controller Controller { get { return Actor.GetComponent<Controller>() as Controller; } }
	private SageController Animator { get { return Controller.Animator; } }
	private NavMeshAgent NavMeshAgent { get { return Actor.GetComponent<NavMeshAgent>() as NavMeshAgent; } }

	private string Animation
	{
		get
		{
			if( AI.Spawner.IsSpecial ) {
				AIController controller = Controller as AIController;
				if( controller != null ) {
					int power = controller.Power;
					if( power < m_animations.Length ) {
						return m_animations[power];
					}
				}
			}

			return "Spawn";
		}
	}

	protected override void Start()
	{
		base.Start();

		SageController animator = Animator;
		if( animator != null ) {
			UnityEngine.Animation animation = animator.animation;
			foreach( AnimationState state in animation ) {
				if( state.enabled ) {
					animation.Sample();
					state.enabled = false;
				}
			}
		}
	}

	public override bool Begin()
	{
		if( !base.Begin() ) {
			return false;
		}

		StimulusSpawn spawnStimulus = Actor.ActiveStimulus as StimulusSpawn;
		m_destination = spawnStimulus.Destination;

		SageController animator = Animator;
		if( animator != null ) {
			animator.SendMessage( "Trigger", Animation );
			animator.SetStateExitedDelegate( "Default", Animation, OnAnimationExit );
		}

		return true;
	}

	public override bool Process()
	{
		if( !base.Process() ) {
			return false;
		}

		if( !m_isMovingToDestination ) {
			return true;
		}

		Vector3 delta = NavMeshAgent.destination - Actor.transform.position;
		delta.y = 0.0f;
		if( delta.magnitude < 0.05f ) {
			Complete();
			return false;
		}

		SageController animator = Animator;
		if( animator != null ) {
			animator.SetFloat( "MoveSpeed", NavMeshAgent.speed / Controller.MoveSpeed.BaseValue );
		}

		return true;
	}

	public override void Complete()
	{
		NavMeshAgent navMeshAgent = NavMeshAgent;
		if( navMeshAgent != null ) {
			navMeshAgent.Stop();
		}

		SageController animator = Animator;
		if( animator != null ) {
			animator.SetStateExitedDelegate( "Default", Animation, null );
			if( navMeshAgent != null ) {
				animator.SetFloat( "MoveSpeed", 0.0f );
			}
		}

		m_destination = null;
		m_isMovingToDestination = false;

		base.Complete();
	}

	/// <summary>
	/// Skips the remainder of the spawn action.
	/// </summary>
	public void Skip()
	{
		Animator.SendMessage( "Trigger", "Idle" );
		Complete();
	}

	private void OnAnimationExit()
	{
		NavMeshAgent navMeshAgent = NavMeshAgent;
		if( navMeshAgent != null && m_destination != null ) {
			m_isMovingToDestination = true;
			navMeshAgent.SetDestination( m_destination.position );
			navMeshAgent.speed = Controller.CalculateMoveSpeed() * m_moveToDestinationSpeed;
		} else {
			Complete();
		}
	}
}
