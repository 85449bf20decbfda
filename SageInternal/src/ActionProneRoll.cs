/*
 * Rolls an AI actor sideways out of prone in response to a prone-roll stimulus. Begin cancels the
 * attacker's melee target, clears the prone state, picks a roll side from the attacker's facing,
 * parks the nav agent at the current position and triggers the roll animation. Process then moves
 * the agent along m_rollCurve each frame, and the action completes when the exit animation state
 * is left.
 */
using UnityEngine;

//=================================================================================================
public class ActionProneRoll : Action
{
	//-----------------------------------------------------------------------------------
	// Types:
	//-----------------------------------------------------------------------------------

	//-----------------------------------------------------------------------------------
	// Data:
	//-----------------------------------------------------------------------------------
    [SerializeField]
    private string			m_rollAnimationLeft			= "ProneRollLeft";
    [SerializeField]
    private string			m_rollAnimationRight		= "ProneRollRight";
    [SerializeField]
    private string			m_rollAnimationExit			= "ProneRoll_To_Idle";
	/// <summary>
	/// Frame at which roll movement starts; like m_rollFrames it is converted to seconds at 30
	/// frames per second.
	/// </summary>
	[SerializeField]
	private int				m_rollStartFrame			= 0;
	[SerializeField]
	private AnimationCurve	m_rollCurve					= AnimationCurve.Linear(0, 0, 1, 1);
	[SerializeField]
	private int				m_rollFrames				= 20;
	[SerializeField]
    private float			m_rollDistance				= 1.5f;
	/// <summary>
	/// The roll takes the first choice of side unless the attacker's forward points more than this
	/// far toward the other side, in dot-product units.
	/// </summary>
	[SerializeField]
    private float			m_rollDirectionTolerance	= 0.3f;

	private Vector3			m_origin;	
	private Vector3			m_direction;
	/// <summary>
	/// Time at which roll movement begins; until then Process holds the actor at m_origin, because
	/// the normalised time clamps to 0.
	/// </summary>
	private float			m_moving;
	
	//-----------------------------------------------------------------------------------
	public override bool Begin()
	{
		if(!base.Begin())
		{
			return false;
		}
		
		StimulusProneRoll stimulus = Actor.ActiveStimulus as StimulusProneRoll;
		Actor attacker = stimulus.Attacker.GetComponent<Actor>();

		// Stop attacking if the attacker still is
		ActionMelee attack = attacker.GetRunningAction<ActionMelee>();
		if(attack != null)
		{
			attack.ClearTarget();
		}

		// Clear any screwy NavMeshAgent rotation from vertical animation clips
		Controller.Prone = null;

		Transform t		= Actor.transform;
		Vector3 right	= t.right;
		Vector3 left	= -right;
		string dir1		= m_rollAnimationRight;
		string dir0		= m_rollAnimationLeft;
		
		// Slightly randomize here
		if(Random.Range(0, 2) == 1)
		{
			left	= t.right;
			right	= -left;
			dir1	= m_rollAnimationLeft;
			dir0	= m_rollAnimationRight;
		}

		// Choose it based on which direction dominantly turns
		// Left/right and, hopefully, including the blend region
		// if the vertical is significant enough
		string roll = string.Empty;
		// Example with tolerance 0.3: an attacker facing straight ahead gives a dot of 0, which is
		// above -0.3, so the first choice is taken; only a dot below -0.3 picks the other side.
		if(Vector3.Dot(stimulus.Attacker.transform.forward, right) > -m_rollDirectionTolerance)
		{
			m_direction	= right;
			roll		= dir1;
		}
		else
		{
			m_direction	= left;
			roll		= dir0;
		}

		m_origin = t.position;
		m_moving = Time.time + (m_rollStartFrame / 30.0f);
		
		NavMeshAgent navMeshAgent = NavMeshAgent;
		// The agent is parked on its own position and stopped so that pathfinding does not fight
		// the manual Move calls in Process.
		navMeshAgent.SetDestination(m_origin);
		navMeshAgent.Stop();
		
		SageController animator = Animator;
		animator.SendMessage("Trigger", roll);
		animator.SetStateExitedDelegate("Default", m_rollAnimationExit, OnAnimationExit);

		return true;
	}
	
	public override bool Process()
	{
		if(!base.Process())
		{
			return false;
		}

		NavMeshAgent navMeshAgent	= NavMeshAgent;
		float duration		= m_rollFrames / 30.0f;
		float time			= Mathf.Clamp01((Time.time - m_moving) / duration);
		float value			= m_rollCurve.Evaluate(time);		
		// The target point is recomputed from m_origin each frame and only its difference from the
		// current position is moved, so the position follows the curve without drift. With the
		// defaults, 20 frames last about 0.67 s, and a linear curve halfway through gives 0.75 of
		// the 1.5 distance.
		Vector3 distance	= m_origin + m_direction * (value * m_rollDistance);
		Vector3 move		= distance - Actor.transform.position;
		navMeshAgent.Move(move);

		return true;
	}

	public override void Complete()
	{
		Animator.SetStateExitedDelegate("Default", m_rollAnimationExit, null);

		base.Complete();
	}

	//-----------------------------------------------------------------------------------
	// Private:
	//-----------------------------------------------------------------------------------
	private AIController Controller
	{
		get
		{
			return Actor.GetComponent<AIController>();
		}
	}

	private SageController Animator
	{
		get
		{
			return Controller.Animator;
		}
	}
	
	private NavMeshAgent NavMeshAgent
	{
		get
		{
			return Actor.GetComponent<NavMeshAgent>();
		}
	}

	//-----------------------------------------------------------------------------------
	private void OnAnimationExit()
	{
		Complete();
	}
}
