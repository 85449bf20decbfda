/*
 * Moves an AI actor around its current target with a per-frame state machine. Begin turns off the
 * NavMeshAgent's own rotation, hooks animator exit callbacks and enters Idle. Each Process call
 * then runs the handler for m_currentState, and the action completes as soon as the controller has
 * no target. From Idle, the checks ConditionalSetMove, ConditionalSetFlee, ConditionalSetStep and
 * ConditionalSetTaunt run in that order and choose among walking in, backing off to a nav point
 * inside the combat ring, a short sidestep, or a taunt; Move and Flee end through
 * ConditionalSetIdle. Path following goes through the agent, while this action rotates the
 * transform itself and writes speed, turn, direction and foot values to the animator.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// All component lookups go through the base class's Actor. Begin and Process stop early and return
/// false whenever the base implementation does.
/// </summary>
public class ActionMoveAI : Action
{
	/// <summary>
	/// Every value has its own Process* method in the Process switch. The IdleTo*, MoveToIdle and
	/// FleeToIdle states are timed blends that are entered only when m_useTransitions is set.
	/// IdleTurn starts from Idle on a large angle to the target, and MoveTurn and FleeTurn start
	/// when the steering target reverses.
	/// </summary>
	private enum State
	{
		Idle,
		IdleTurn,
		IdleToMove,
		IdleToFlee,
		Move,
		MoveTurn,
		MoveToIdle,
		Flee,
		FleeTurn,
		FleeToIdle,
		Step,
		Taunt
	}

	/// <summary>
	/// Flags with one bit per direction. ConditionalSetStep starts from All and clears bits for
	/// blocked or out-of-ring directions; bit positions 0..3 are the indices it draws at random.
	/// </summary>
	private enum Step
	{
		None = 0,
		Left = 1 << 0,
		Right = 1 << 1,
		Forward = 1 << 2,
		Backward = 1 << 3,

		All = Left | Right | Forward | Backward
    }
	
	/// <summary>
	/// Settings for one step direction, built by GetStepInfo. Direction is in local space and is
	/// multiplied by the actor's rotation before use. Frames becomes seconds at 30 per second.
	/// </summary>
	private struct StepInfo
	{
		public Vector3 Direction;
		public float Distance;
		public string Animation;
		public AnimationCurve Curve;
		public int Frames;
	}

	/// <summary>
	/// When false, the blend states are skipped and Move, Flee or Idle is entered directly. When
	/// true, MoveSpeedTransition is also written on every movement frame.
	/// </summary>
	[SerializeField]
	private bool m_useTransitions;

	/// <summary>
	/// Turns on reversal detection on the steering target, which enters MoveTurn or FleeTurn, and
	/// the slerped facing used during blends. While fleeing it also makes the actor face along its
	/// path rather than at the target.
	/// </summary>
	[SerializeField]
	private bool m_faceDestinations;

	[SerializeField]
	private bool m_canTaunt;

	/// <summary>
	/// These speed fields are fractions multiplied by controller.CalculateMoveSpeed().
	/// ProcessMoveInternal picks the destination, attack, move-in or approach fraction, and
	/// ProcessFleeInternal uses m_fleeSpeed.
	/// </summary>
	[SerializeField]
	private float m_moveToDestinationSpeed = 1.0f;

	[SerializeField]
	private float m_moveToAttackSpeed = 1.0f;

	/// <summary>
	/// The default fraction when chasing the target without a scripted destination and outside the
	/// manager's OuterRadius.
	/// </summary>
	[SerializeField]
	private float m_moveInSpeed = 0.8f;

	/// <summary>
	/// Used when within OuterRadius of the target while the manager does not report this combatant
	/// as looking to attack.
	/// </summary>
	[SerializeField]
	private float m_approachSpeed = 0.4f;

	[SerializeField]
	private float m_fleeSpeed = 0.4f;

	/// <summary>
	/// The SmoothDamp time for m_lastSpeed. It applies only while in Move or Flee; blend and turn
	/// states take the target fraction at once.
	/// </summary>
	[SerializeField]
	private float m_moveSmoothTime = 0.2f;

	/// <summary>
	/// Degrees per second, turned into radians per frame for RotateTowards. For example, 180 at 60
	/// fps allows 3 degrees per frame.
	/// </summary>
	[SerializeField]
	private float m_rotationRate = 180.0f;

	/// <summary>
	/// In Idle, a signed angle to the target larger than this many degrees starts IdleTurn. Smaller
	/// angles only set the Turn parameter.
	/// </summary>
	[SerializeField]
	private float m_turnAngle = 45.0f;

	/// <summary>
	/// Seconds between flee destination refreshes while in Flee.
	/// </summary>
	[SerializeField]
	private float m_fleeUpdateDelay = 1.0f;

	/// <summary>
	/// Seconds after controller.LastHitByTime during which a hit from a Trap makes the idle checks
	/// choose flee.
	/// </summary>
	[SerializeField]
	private float m_fleeFromTrapTime = 3.0f;

	/// <summary>
	/// For this many seconds after entering Flee, a last hit from a Trap skips ConditionalSetIdle
	/// so the actor keeps fleeing.
	/// </summary>
	[SerializeField]
	private float m_fleeFromTrapDuration = 3.0f;

	/// <summary>
	/// Candidate flee points within this distance of the trap hit position are rejected.
	/// </summary>
	[SerializeField]
	private float m_fleeFromTrapRadius = 3.0f;

	/// <summary>
	/// Minimum and maximum seconds, picked at random, before a step is allowed when no other
	/// Targetable is close.
	/// </summary>
	[SerializeField]
	private Vector2 m_stepInterval = new Vector2(3.0f, 4.0f);

	/// <summary>
	/// Each step curve maps normalized progress to a fraction of the step distance, clamped to
	/// 0..1. The frame counts become seconds at 30 per second, so 20 frames gives about 0.67 s.
	/// </summary>
	[SerializeField]
	private AnimationCurve m_stepLeftCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

	[SerializeField]
	private int m_stepLeftFrames = 20;

	[SerializeField]
	private float m_stepLeftDistance = 1.0f;

	[SerializeField]
	private AnimationCurve m_stepRightCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

	[SerializeField]
	private int m_stepRightFrames = 20;

	[SerializeField]
	private float m_stepRightDistance = 1.0f;

	[SerializeField]
	private AnimationCurve m_stepForwardCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

	[SerializeField]
	private int m_stepForwardFrames = 20;

	[SerializeField]
	private float m_stepForwardDistance = 1.0f;

	[SerializeField]
	private AnimationCurve m_stepBackwardCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

	[SerializeField]
	private int m_stepBackwardFrames = 20;

	[SerializeField]
	private float m_stepBackwardDistance = 1.0f;

	/// <summary>
	/// Shared by IdleToMove and IdleToFlee. Its clamped value scales agent speed and is also the
	/// slerp weight from m_fromRotation.
	/// </summary>
	[SerializeField]
	private AnimationCurve m_idleToMoveCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

	[SerializeField]
	private int m_idleToMoveFrames = 20;

	/// <summary>
	/// Duration of both MoveToIdle and FleeToIdle. Those states only wait, because the agent is
	/// stopped and the animator values are set when they begin.
	/// </summary>
	[SerializeField]
	private int m_moveToIdleFrames = 20;

	/// <summary>
	/// Attach node names on controller.Model that CalculateFoot compares.
	/// </summary>
	[SerializeField]
	private string m_footLeft = "left_foot";

	[SerializeField]
	private string m_footRight = "right_foot";

	/// <summary>
	/// Shared by MoveTurn and FleeTurn for speed scaling and slerp weight, over m_moveTurnFrames /
	/// 30 seconds.
	/// </summary>
	[SerializeField]
	private AnimationCurve m_moveTurnCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

	[SerializeField]
	private int m_moveTurnFrames = 20;

	/// <summary>
	/// A fresh taunt delay is drawn only when SetIdle is called with true.
	/// </summary>
	[SerializeField]
	private Vector2 m_tauntInterval = new Vector2(8.0f, 12.0f);

	/// <summary>
	/// Settings of the step in progress, set by SetStep and read by ProcessStep.
	/// </summary>
	private StepInfo m_stepInfo;
	private Vector3 m_fleeDestination;
	/// <summary>
	/// The steering target from the previous movement frame. The next frame compares directions
	/// against it to detect a reversal.
	/// </summary>
	private Vector3 m_lastSteeringTarget;
	/// <summary>
	/// m_fromRotation is captured when a blend or turn state begins. m_toRotation is cleared at the
	/// same time and set on the first blended frame, which requires m_faceDestinations. It is never
	/// cleared by SetMove or SetFlee, so it keeps its value through the following Move or Flee and
	/// drives MoveDirection there.
	/// </summary>
	private Quaternion m_fromRotation;
	private Quaternion? m_toRotation;
	
	private State m_currentState;
	/// <summary>
	/// Time.time when the current state began. Blends measure progress from it, and Flee uses it
	/// for the trap window.
	/// </summary>
	private float m_stateTime;
	/// <summary>
	/// A random 0..1 value drawn on each entry to Move or Flee. In Move, ConditionalSetIdle lerps
	/// its stopping distance with it, so each approach stops at a different point in the ring.
	/// </summary>
	private float m_stateFraction;
	private float m_stepTime;
	/// <summary>
	/// Idle takes a step only once Time.time reaches this, unless another Targetable is close.
	/// </summary>
	private float m_nextStepTime;
	private float m_nextTauntTime;
	private float m_nextFleeUpdate;
	/// <summary>
	/// How much of the current step distance has already been applied, so MoveToProgress moves only
	/// by the difference.
	/// </summary>
	private float m_lastDistance;
	/// <summary>
	/// The smoothed speed fraction and SmoothDamp's velocity. SetIdle zeroes both so every move
	/// begins from rest.
	/// </summary>
	private float m_lastSpeed;
	private float m_speedVelocity;
	/// <summary>
	/// The signed angle that began IdleTurn. Its sign picks the trigger, and ProcessIdleTurn ends
	/// the turn when the live sign differs from it.
	/// </summary>
	private float m_turn;
	
	/// <summary>
	/// Scratch list of bit indices for the random step draw.
	/// </summary>
	private static List<int> m_stepIndices = new List<int>();

	public bool IsStepping
	{
		get { return m_currentState == State.Step; }
	}

	/// <summary>
	/// Fetched with GetComponent on every access, so methods keep it in a local.
	/// </summary>
	private AIController Controller
	{
		get { return Actor.GetComponent<AIController>(); }
	}

	private SageController Animator
	{
		get { return Controller.Animator; }
	}

	private UnityEngine.NavMeshAgent NavMeshAgent
	{
		get { return Actor.GetComponent<NavMeshAgent>(); }
	}

	/// <summary>
	/// The actor's own Targetable, not to be confused with controller.Target. Distances are
	/// measured from it to the target.
	/// </summary>
	private Targetable Targetable
	{
		get { return Actor.GetComponent<Targetable>(); }
    }

	/// <summary>
	/// With agent rotation turned off, only this action turns the transform. SetIdle(true) seeds
	/// both the step timer and the taunt timer.
	/// </summary>
	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}

		NavMeshAgent.updateRotation = false; 

		SageController animator = Animator;

		// ProcessTaunt never changes state itself, so leaving the Taunt animator state through
		// OnTauntExit is how a taunt ends.
		animator.SetStateExitedDelegate ("Move", "Taunt", OnTauntExit);
		// Leaving either turn animation returns to Idle, but only if the action is still in
		// IdleTurn.
		animator.SetStateExitedDelegate ("Move", "TurnLeft", OnTurnExit);
		animator.SetStateExitedDelegate ("Move", "TurnRight", OnTurnExit);

		SetIdle(true);

		return true;
	}

	public override bool Process()
	{
		if (!base.Process())
		{
			return false;
		}
		
		AIController controller = Controller;
		Targetable target = controller.Target;
		// Every state handler below reads controller.Target without a null check and depends on
		// this early exit.
		if (target == null)
		{
			Complete();
			return false;
		}

		switch (m_currentState)
		{
			case State.Idle:
				ProcessIdle();
				break;
			case State.IdleTurn:
				ProcessIdleTurn();
				break;
			case State.IdleToMove:
				ProcessIdleToMove();
				break;
			case State.IdleToFlee:
				ProcessIdleToFlee();
				break;
			case State.Move:
				ProcessMove();
				break;
			case State.MoveTurn:
				ProcessMoveTurn();
				break;
			case State.MoveToIdle:
				ProcessMoveToIdle();
				break;
			case State.Flee:
				ProcessFlee();
				break;
			case State.FleeTurn:
				ProcessFleeTurn();
				break;
			case State.FleeToIdle:
				ProcessFleeToIdle();
				break;
			case State.Step:
				ProcessStep();
				break;
			case State.Taunt:
				ProcessTaunt();
				break;
			default:
				throw new NotSupportedException();
		}

		return true;
	}

	/// <summary>
	/// Stops the agent, zeroes the animator's MoveSpeed and TurnSpeed, and removes the Taunt exit
	/// delegate before base completion.
	/// </summary>
	public override void Complete()
	{
		NavMeshAgent nma = NavMeshAgent;

		nma.Stop();

		SageController animator = Animator;

		if (animator != null)
		{
			animator.SetFloat("MoveSpeed", 0.0f);
			animator.SetFloat("TurnSpeed", 0.0f);
			animator.SetStateExitedDelegate ("Move", "Taunt", null);
		}

		base.Complete();
	}

	/// <summary>
	/// Called with false after turns and steps, so the pending taunt time and the Turn value carry
	/// over. Called with true after taunts and the end of movement. The step timer is redrawn on
	/// every call; with the default interval of (3, 4), the next step is allowed 3 to 4 seconds
	/// later.
	/// </summary>
	private void SetIdle(bool a_resetTauntTime)
	{
		m_currentState = State.Idle;
		m_stateTime = Time.time;

		UnityEngine.NavMeshAgent nma = NavMeshAgent;

		nma.Stop();
		nma.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;

		m_nextStepTime = Time.time + UnityEngine.Random.Range(m_stepInterval.x, m_stepInterval.y);
        if (a_resetTauntTime)
        {
		    m_nextTauntTime = Time.time + UnityEngine.Random.Range(m_tauntInterval.x, m_tauntInterval.y);
        }
		
		m_lastSpeed = 0.0f;
		m_speedVelocity = 0.0f;

		SageController animator = Animator;

		animator.SetFloat("MoveSpeed", 0.0f);

        if (a_resetTauntTime)
        {
		    animator.SetFloat("Turn", 0.0f);
        }
	}
	
	/// <summary>
	/// A positive a_angle fires the TurnLeft trigger and zero or negative fires TurnRight; the
	/// angle is stored in m_turn for ProcessIdleTurn.
	/// </summary>
	private void SetIdleTurn(float a_angle)
	{
		m_currentState = State.IdleTurn;
		m_stateTime = Time.time;
		m_turn = a_angle;

		SageController animator = Animator;
		
		animator.SendMessage("Trigger", (m_turn > 0.0f ? "TurnLeft" : "TurnRight"));
	}

	private void SetIdleToMove()
	{
		if (m_useTransitions)
		{
			m_currentState = State.IdleToMove;
			m_stateTime = Time.time;
			m_fromRotation = Controller.transform.rotation;
			m_toRotation = null;
		}
		else
		{
			SetMove();
		}
	}

	/// <summary>
	/// The destination is chosen before branching, so both IdleToFlee and Flee have one on their
	/// first frame.
	/// </summary>
	private void SetIdleToFlee()
	{
		UpdateFleeDestination();
		
		if (m_useTransitions)
		{
			m_currentState = State.IdleToFlee;
			m_stateTime = Time.time;
			m_fromRotation = Controller.transform.rotation;
			m_toRotation = null;
		}
		else
		{
			SetFlee();
		}
	}

	/// <summary>
	/// Also entered at the end of IdleToMove and MoveTurn, and directly from Flee, so the stopping
	/// fraction is redrawn each time.
	/// </summary>
	private void SetMove()
	{
		m_currentState = State.Move;
		m_stateTime = Time.time;
		m_stateFraction = UnityEngine.Random.value;
	}

	private void SetMoveTurn()
	{
		m_currentState = State.MoveTurn;
		m_stateTime = Time.time;
		m_fromRotation = Controller.transform.rotation;
		m_toRotation = null;

		SageController animator = Animator;

		animator.SendMessage("Trigger", "MoveTurn");
	}

	/// <summary>
	/// The current MoveSpeed is copied into MoveSpeedTransition before MoveSpeed is zeroed. Foot,
	/// which is 0 or 1 from CalculateFoot, tells the animator which foot leads.
	/// </summary>
	private void SetMoveToIdle()
	{
		if (m_useTransitions)
		{
			m_currentState = State.MoveToIdle;
			m_stateTime = Time.time;
			m_fromRotation = Controller.transform.rotation;
			m_toRotation = null;
			
			UnityEngine.NavMeshAgent nma = NavMeshAgent;
			
			nma.Stop();
			nma.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;

			SageController animator = Animator;
			
			animator.SetFloat("MoveSpeedTransition", animator.GetFloat("MoveSpeed"));
			animator.SetFloat("MoveSpeed", 0.0f);
			animator.SetFloat("Foot", CalculateFoot());
		}
		else
		{
			SetIdle(true);
		}
	}

	private void SetFlee()
	{
		m_currentState = State.Flee;
		m_stateTime = Time.time;
		m_stateFraction = UnityEngine.Random.value;
	}
	
	private void SetFleeTurn()
	{
		m_currentState = State.FleeTurn;
		m_stateTime = Time.time;
		m_fromRotation = Controller.transform.rotation;
		m_toRotation = null;

		SageController animator = Animator;
		
		animator.SendMessage("Trigger", "MoveTurn");
	}

	private void SetFleeToIdle()
	{
		if (m_useTransitions)
		{
			m_currentState = State.FleeToIdle;
			m_stateTime = Time.time;
			m_fromRotation = Controller.transform.rotation;
			m_toRotation = null;
			
			UnityEngine.NavMeshAgent nma = NavMeshAgent;
			
			nma.Stop();
			nma.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
			
			SageController animator = Animator;
			
			animator.SetFloat("MoveSpeedTransition", animator.GetFloat("MoveSpeed"));
			animator.SetFloat("MoveSpeed", 0.0f);
			animator.SetFloat("Foot", CalculateFoot());
		}
		else
		{
			SetIdle(true);
		}
	}

	/// <summary>
	/// m_lastDistance must be reset because MoveToProgress moves by the difference from it.
	/// </summary>
	private void SetStep(Step a_step)
	{
		m_currentState = State.Step;
		m_stateTime = Time.time;

		Animator.SetFloat("MoveSpeed", 0.0f);

		m_stepInfo = GetStepInfo(a_step);

		Animator.SendMessage("Trigger", m_stepInfo.Animation);

		m_lastDistance = 0.0f;
		m_stepTime = Time.time;
	}

	private void SetTaunt()
	{
		m_currentState = State.Taunt;
		m_stateTime = Time.time;

		Animator.SendMessage("Trigger", "Taunt");
	}

	/// <summary>
	/// The move check runs even while blocking. Flee, step and taunt run only when not blocking or
	/// when the controller allows movement while blocking. Idle itself never rotates the transform.
	/// For example, with m_turnAngle 45, a target 60 degrees off sets Turn to plus or minus 60 and
	/// starts IdleTurn, while 30 degrees only sets Turn.
	/// </summary>
	private void ProcessIdle()
	{
		AIController controller = Controller;
		Targetable targetable = controller.Target;
		if (ConditionalSetMove())
		{
			return;
		}

		bool isBlocking = Actor.GetRunningAction<ActionBlock>() != null;

		if (!isBlocking || controller.CanMoveWhileBlocking)
		{
			if (ConditionalSetFlee())
			{
				return;
			}
		
			if (ConditionalSetStep())
			{
				return;
			}
		
			if (ConditionalSetTaunt())
			{
				return;
			}
		}
		
		Vector3 toTarget = targetable.transform.position - controller.transform.position;
		// Flattened to the ground plane. When the target shares the actor's XZ position, the
		// normalized vector is zero and the sqrMagnitude check skips the turn.
		toTarget.y = 0.0f;
		toTarget.Normalize();
		
		// Frames with zero delta time, such as when time is paused, are skipped.
		if (toTarget.sqrMagnitude > 0.0f && Time.deltaTime > 0.0f)
		{
			Vector3 from = controller.transform.forward;
			float turn = Vector3.Angle(from, toTarget);
			
			if (turn > 0.01f)
			{
				// The up component of the cross product gives the sign. With forward along +Z and
				// the target along +X, the cross product points up, so the angle stays positive.
				float dot = Vector3.Dot(Vector3.up, Vector3.Cross(from, toTarget).normalized);
				if (dot < 0.0f)
				{
					turn = -turn; 
				}

				Animator.SetFloat("Turn", turn);
				
				if (Mathf.Abs(turn) > m_turnAngle)
				{
					SetIdleTurn(turn);
					return;
				}
			}
			else
			{
				Animator.SetFloat("Turn", 0.0f);
			}
		}
	}

	/// <summary>
	/// Runs the same priority checks as Idle, then rotates the transform toward the target at
	/// m_rotationRate. It returns to Idle once the frame's rotation falls to 0.01 degrees or less,
	/// or once the sign flips against m_turn.
	/// </summary>
	private void ProcessIdleTurn()
	{
		AIController controller = Controller;
		Targetable targetable = controller.Target;
		if (ConditionalSetMove())
		{
			return;
		}

		bool isBlocking = Actor.GetRunningAction<ActionBlock>() != null;

		if (!isBlocking || controller.CanMoveWhileBlocking)
		{
			if (ConditionalSetFlee())
			{
				return;
			}
		
			if (ConditionalSetStep())
			{
				return;
			}
		
			if (ConditionalSetTaunt())
			{
				return;
			}
		}

		Vector3 toTarget = targetable.transform.position - controller.transform.position;
		toTarget.y = 0.0f;
		toTarget.Normalize();

		if (toTarget.sqrMagnitude > 0.0f && Time.deltaTime > 0.0f)
		{
			Vector3 from = controller.transform.forward;
			// The turn angle measured from this result is only this frame's step, at most
			// m_rotationRate times deltaTime degrees, and not the full remaining angle.
			Vector3 to = Vector3.RotateTowards(from, toTarget, m_rotationRate * Time.deltaTime * Mathf.Deg2Rad, 0.0f);
			float turn = Vector3.Angle (from, to);
			
			if (turn > 0.01f)
			{
				controller.transform.rotation = Quaternion.LookRotation(to);
			}
			else
			{
				SageController animator = Animator;
				
				animator.SetFloat("Turn", 0.0f);

				SetIdle(false);

				return;
			}
			
			float dot = Vector3.Dot(Vector3.up, Vector3.Cross(from, to).normalized);
			if (dot < 0.0f)
			{
				turn = -turn; 
			}
			
			Animator.SetFloat("Turn", turn);

			// Mathf.Sign returns 1 for zero, so m_turn of 0 counts as positive here.
			if (Mathf.Sign(turn) != Mathf.Sign(m_turn))
			{
				if (Mathf.Abs(turn) > m_turnAngle)
				{
					SetIdleTurn(turn);
				}
				else
				{
					SageController animator = Animator;
					
					animator.SetFloat("Turn", 0.0f);
					
					SetIdle(false);
				}
			}
		}
	}

	/// <summary>
	/// For example, 20 frames gives 0.667 s. At 0.333 s, time is 0.5 and the default linear curve
	/// gives a multiplier of 0.5 for agent speed and the slerp. Update is off, so reversals are not
	/// checked during the blend. Clamp01 returns exactly 1 once elapsed time reaches the duration,
	/// so the equality test ends the state.
	/// </summary>
	private void ProcessIdleToMove()
	{
		float duration = (float)m_idleToMoveFrames / 30.0f;
		float time = Mathf.Clamp01((Time.time - m_stateTime) / duration);
		float speedMultiplier = Mathf.Clamp01(m_idleToMoveCurve.Evaluate (time));

		ProcessMoveInternal (speedMultiplier, false);

		if (time == 1.0f)
		{
			SetMove();
		}
	}

	/// <summary>
	/// The same blend as ProcessIdleToMove, but following the flee destination.
	/// </summary>
	private void ProcessIdleToFlee()
	{
		float duration = (float)m_idleToMoveFrames / 30.0f;
		float time = Mathf.Clamp01((Time.time - m_stateTime) / duration);
		float speedMultiplier = Mathf.Clamp01(m_idleToMoveCurve.Evaluate (time));

		ProcessFleeInternal (speedMultiplier, false);

		if (time == 1.0f)
		{
			SetFlee();
		}
	}

	private void ProcessMove()
	{
		if (ConditionalSetIdle())
		{
			return;
		}

		ProcessMoveInternal (1.0f, true);
	}

	/// <summary>
	/// The speed ramps along m_moveTurnCurve while facing slerps from the rotation captured in
	/// SetMoveTurn, then returns to Move.
	/// </summary>
	private void ProcessMoveTurn()
	{
		float duration = (float)m_moveTurnFrames / 30.0f;
		float time = Mathf.Clamp01((Time.time - m_stateTime) / duration);
		float speedMultiplier = Mathf.Clamp01(m_moveTurnCurve.Evaluate (time));

		ProcessMoveInternal (speedMultiplier, false);

		if (time == 1.0f)
		{
			SetMove();
		}
	}

	/// <summary>
	/// A scripted controller.Destination wins and uses the destination speed without avoidance.
	/// Otherwise the target is followed at attack speed when the manager reports this combatant as
	/// looking to attack, at approach speed inside OuterRadius, and at move-in speed elsewhere. The
	/// speed fraction is smoothed only in Move.
	/// </summary>
	private void ProcessMoveInternal(float a_speedMultiplier, bool a_allowUpdate)
	{
		ObstacleAvoidanceType avoidance = ObstacleAvoidanceType.LowQualityObstacleAvoidance;

		Transform destination = null;

		float targetSpeed = m_moveInSpeed;
		AIController controller = Controller;
	    Targetable targetable = controller.Target;
		destination = targetable.transform;

		if (controller.Destination != null)
		{
			destination = controller.Destination;
			targetSpeed = m_moveToDestinationSpeed;
			avoidance = ObstacleAvoidanceType.NoObstacleAvoidance;
		}
		else
		{
			AIManager manager = AIManager.Instance;

			if (manager.IsCombatantLookingToAttack(targetable, controller))
			{
				targetSpeed = m_moveToAttackSpeed;
				avoidance = ObstacleAvoidanceType.NoObstacleAvoidance;
			}
			else
			{
				float distanceToTarget = Targetable.Distance(targetable);
				if (distanceToTarget < manager.OuterRadius)
				{
					targetSpeed = m_approachSpeed;
				}
			}
		}

		m_lastSpeed = (m_currentState == State.Move) ? Mathf.SmoothDamp(m_lastSpeed, targetSpeed, ref m_speedVelocity, m_moveSmoothTime) : targetSpeed;

		// For example, CalculateMoveSpeed of 5 and a fraction of 0.8 give 4; a blend multiplier of
		// 0.5 then sets the agent to 2.
		float calculatedSpeed = controller.CalculateMoveSpeed();
		float speed = calculatedSpeed * m_lastSpeed;

		UnityEngine.NavMeshAgent nma = NavMeshAgent;

		nma.SetDestination(destination.position);
		nma.speed = speed * a_speedMultiplier;
		nma.obstacleAvoidanceType = avoidance;

		// When chasing the target, the path is planned to its centre and the goal is then moved
		// back along the last path segment by the target's Radius. If the second-to-last corner
		// lies west of the final one, the new goal is Radius units west of the target.
		if (controller.Destination == null)
		{
			if (nma.path.corners.Length >= 2)
			{
				Vector3 rePathDir = (nma.path.corners[nma.path.corners.Length - 2] - nma.path.corners[nma.path.corners.Length - 1]).normalized;
				Vector3 rePathPoint = destination.position + rePathDir * targetable.Radius;
				
				nma.SetDestination(rePathPoint);
			}
		}

		Vector3 position = controller.transform.position;

		// A steering direction more than 90 degrees away from last frame's starts MoveTurn and
		// halts the agent for this frame. m_lastSteeringTarget is left unchanged on this return.
		if (a_allowUpdate && m_faceDestinations)
		{
			Vector3 currentDirection = (nma.steeringTarget - position).normalized;
			Vector3 lastDirection = (m_lastSteeringTarget - position).normalized;

			if (Vector3.Dot (currentDirection, lastDirection) < 0.0f)
			{
				SetMoveTurn();

				nma.speed = 0.0f;
				
				return;
			}
		}

		m_lastSteeringTarget = nma.steeringTarget;

		Vector3 movementVector = nma.steeringTarget - position;

		// When the agent already sits on its steering target, the actor faces the destination
		// instead.
		Vector3 faceVector = movementVector;
		if (faceVector.sqrMagnitude == 0.0f)
		{
			faceVector = destination.position - position;
		}

		movementVector.y = 0.0f;
		movementVector.Normalize();

		faceVector.y = 0.0f;
		faceVector.Normalize();

		if (faceVector.sqrMagnitude > 0.0f && Time.deltaTime > 0.0f)
		{
			// During blends with m_faceDestinations set, facing is a slerp from the captured
			// rotation, weighted by the same multiplier as speed. m_toRotation keeps only the
			// first goal seen, for MoveDirection.
			if (a_speedMultiplier < 1.0f && m_faceDestinations)
			{
				Quaternion toRotation = Quaternion.LookRotation(faceVector);
				
				if (!m_toRotation.HasValue)
				{
					m_toRotation = toRotation;
				}

				controller.transform.rotation = Quaternion.Slerp(m_fromRotation, toRotation, a_speedMultiplier);
			}
			else
			{
				Vector3 to = Vector3.RotateTowards(controller.transform.forward, faceVector, m_rotationRate * Time.deltaTime * Mathf.Deg2Rad, 0.0f);
				float turn = Vector3.Angle(controller.transform.forward, to);

				if (turn > 0.01f)
				{
					controller.transform.rotation = Quaternion.LookRotation(to);
				}
			}
		}

		SageController animator = Animator;

		// The animation speed uses the speed before the blend multiplier, divided by the base move
		// speed; for example, 4 / 5 gives 0.8.
		float animationSpeed = speed / controller.MoveSpeed.BaseValue;

		animator.SetFloat("MoveSpeed", animationSpeed);

		if (m_useTransitions)
		{
			animator.SetFloat("MoveSpeedTransition", animationSpeed);
		}

		// MoveDirection is the angle between the blend's start rotation and its first goal, such
		// as 90 when the blend began facing 90 degrees away, and 0 when no goal was recorded.
		if (!m_toRotation.HasValue)
		{
			animator.SetFloat("MoveDirection", 0.0f);
		}
		else
		{
			animator.SetFloat("MoveDirection", Quaternion.Angle(m_fromRotation, m_toRotation.Value));
		}
	}

	/// <summary>
	/// The agent was stopped on entry, so this state only waits for the transition time and then
	/// enters Idle with a new taunt time.
	/// </summary>
	private void ProcessMoveToIdle()
	{
		float duration = (float)m_moveToIdleFrames / 30.0f;
		float time = Mathf.Clamp01((Time.time - m_stateTime) / duration);

		if (time == 1.0f)
		{
			SetIdle(true);
		}
	}

	/// <summary>
	/// During the first m_fleeFromTrapDuration seconds, a last hit from a Trap suppresses the stop
	/// check. The hit's age is not tested here. After that, the same attack and destination
	/// conditions as ConditionalSetMove switch straight to Move without a blend.
	/// </summary>
	private void ProcessFlee()
	{
		AIController controller = Controller;

		bool allowTrapFlee = false;
		if (Time.time - m_stateTime < m_fleeFromTrapDuration)
		{
			Hit hit = controller.LastHitBy;
			
			if (hit.Effect != null)
			{
				CombatApplicant appliedBy = CombatUtils.GetTopContainer(hit.Effect.Container) as CombatApplicant;
				if (appliedBy != null)
				{
					Trap trap = appliedBy.GetComponent<Trap>();
					
					if (trap != null)
					{
						allowTrapFlee = true;
					}
				}
			}
		}

		if (!allowTrapFlee)
		{
			if (ConditionalSetIdle())
			{
				return;
			}
		}

		Targetable targetable = Targetable;
		Targetable target = controller.Target;

		if (controller.Destination != null)
		{
			SetMove();

			return;
		}
		
		float distance = targetable.Distance(target);
		AIManager manager = AIManager.Instance;

		if (manager.CanCombatantAttack(target, controller) && distance > target.Radius + targetable.Radius)
		{
			SetMove();

			return;
		}
		
		if (manager.IsCombatantLookingToAttack(target, controller) && distance > manager.TargetRadius + 1.0f)
		{
			SetMove();

			return;
		}

		ProcessFleeInternal (1.0f, true);
	}
	
	private void ProcessFleeTurn()
	{
		float duration = (float)m_moveTurnFrames / 30.0f;
		float time = Mathf.Clamp01((Time.time - m_stateTime) / duration);
		float speedMultiplier = Mathf.Clamp01(m_moveTurnCurve.Evaluate (time));

		ProcessFleeInternal (speedMultiplier, false);

		if (time == 1.0f)
		{
			SetFlee();
		}
	}

	/// <summary>
	/// Refreshes the flee destination only in Flee and only after m_fleeUpdateDelay. It uses the
	/// flee speed fraction and sets no avoidance type. Unlike moving, the actor faces the target
	/// unless m_faceDestinations is set.
	/// </summary>
	private void ProcessFleeInternal(float a_speedMultiplier, bool a_allowUpdate)
	{
		AIController controller = Controller;
		Targetable target = controller.Target;
		
		if (a_allowUpdate && Time.time >= m_nextFleeUpdate)
		{
			UpdateFleeDestination();
		}

		m_lastSpeed = (m_currentState == State.Flee) ? Mathf.SmoothDamp(m_lastSpeed, m_fleeSpeed, ref m_speedVelocity, m_moveSmoothTime) : m_fleeSpeed;
		
		float calculatedSpeed = controller.CalculateMoveSpeed();		
		float speed = calculatedSpeed * m_lastSpeed;
		
		UnityEngine.NavMeshAgent nma = NavMeshAgent;
		
		nma.SetDestination(m_fleeDestination);
		nma.speed = speed * a_speedMultiplier;
		
		Vector3 position = controller.transform.position;

		if (a_allowUpdate && m_faceDestinations)
		{
			Vector3 currentDirection = (nma.steeringTarget - position).normalized;
			Vector3 lastDirection = (m_lastSteeringTarget - position).normalized;
			
			if (Vector3.Dot (currentDirection, lastDirection) < 0.0f)
			{
				SetFleeTurn();
				
				nma.speed = 0.0f;
				
				return;
			}
		}
		
		m_lastSteeringTarget = nma.steeringTarget;
		
		Vector3 movementVector = nma.steeringTarget - position;
		
		Vector3 faceVector = movementVector;
		if (!m_faceDestinations || faceVector.sqrMagnitude == 0.0f)
		{
			faceVector = target.transform.position - position;
		}

		movementVector.y = 0.0f;
		movementVector.Normalize();
		
		faceVector.y = 0.0f;
		faceVector.Normalize();
		
		if (faceVector.sqrMagnitude > 0.0f && Time.deltaTime > 0.0f)
		{
			if (a_speedMultiplier < 1.0f && m_faceDestinations)
			{
				Quaternion toRotation = Quaternion.LookRotation(faceVector);
				
				if (!m_toRotation.HasValue)
				{
					m_toRotation = toRotation;
				}
				
				controller.transform.rotation = Quaternion.Slerp(m_fromRotation, toRotation, a_speedMultiplier);
			}
			else
			{
				Vector3 to = Vector3.RotateTowards(controller.transform.forward, faceVector, m_rotationRate * Time.deltaTime * Mathf.Deg2Rad, 0.0f);
				float turn = Vector3.Angle(controller.transform.forward, to);
				
				if (turn > 0.01f)
				{
					controller.transform.rotation = Quaternion.LookRotation(to);
				}
			}
		}
		
		SageController animator = Animator;
		
		float animationSpeed = speed / controller.MoveSpeed.BaseValue;
		
		animator.SetFloat("MoveSpeed", animationSpeed);

		if (m_useTransitions)
		{
			animator.SetFloat("MoveSpeedTransition", animationSpeed);
		}

		// With no recorded goal, MoveDirection is the angle between facing and travel. Backing
		// straight away while facing the target gives about 180.
		if (!m_toRotation.HasValue)
		{
			animator.SetFloat("MoveDirection", Vector3.Angle(controller.transform.forward, movementVector));
		}
		else
		{
			animator.SetFloat("MoveDirection", Quaternion.Angle(m_fromRotation, m_toRotation.Value));
		}
	}
	
	private void ProcessFleeToIdle()
	{
		float duration = (float)m_moveToIdleFrames / 30.0f;
		float time = Mathf.Clamp01((Time.time - m_stateTime) / duration);
		
		if (time == 1.0f)
		{
			SetIdle(true);
		}
	}

	/// <summary>
	/// The step is timed from m_stepTime over Frames / 30 seconds. The actor turns toward the
	/// target as it goes, and returns to Idle without resetting the taunt timer.
	/// </summary>
	private void ProcessStep()
	{
		AIController controller = Controller;
		Targetable targetable = controller.Target;
		float duration = (float)m_stepInfo.Frames / 30.0f;
		float time = Mathf.Clamp01((Time.time - m_stepTime) / duration);

		MoveToProgress(time, m_stepInfo);

		Vector3 toTarget = targetable.transform.position - controller.transform.position;
		toTarget.y = 0.0f;
		toTarget.Normalize();
		
		if (toTarget.sqrMagnitude > 0.0f && Time.deltaTime > 0.0f)
		{
			Vector3 to = Vector3.RotateTowards(controller.transform.forward, toTarget, m_rotationRate * Time.deltaTime * Mathf.Deg2Rad, 0.0f);
			float turn = Vector3.Angle(controller.transform.forward, to);
			
			if (turn > 0.01f)
			{
				controller.transform.rotation = Quaternion.LookRotation(to);
			}
		}

		if (time == 1.0f)
		{
			SetIdle(false);
		}
	}

	/// <summary>
	/// Only keeps the actor rotating toward the target; the animator's exit callback ends the
	/// taunt.
	/// </summary>
	private void ProcessTaunt()
	{
		AIController controller = Controller;
		Vector3 toTarget = controller.Target.transform.position - controller.transform.position;
		toTarget.y = 0.0f;
		toTarget.Normalize();

		if (toTarget.sqrMagnitude > 0.0f && Time.deltaTime > 0.0f)
		{
			Vector3 to = Vector3.RotateTowards(controller.transform.forward, toTarget, m_rotationRate * Time.deltaTime * Mathf.Deg2Rad, 0.0f);
			float turn = Vector3.Angle(controller.transform.forward, to);
			
			if (turn > 0.01f)
			{
				controller.transform.rotation = Quaternion.LookRotation(to);
			}
		}
	}

	/// <summary>
	/// Returns false, meaning keep moving, while a scripted destination exists or while attack
	/// conditions still call for closing in. Blocking without permission to move forces a stop. In
	/// Melee Move with TargetRadius 2, OuterRadius 6 and m_stateFraction 0.5, the stop distance is
	/// lerp(3, 5, 0.5), which is 4.
	/// </summary>
	private bool ConditionalSetIdle()
	{
		AIController controller = Controller;
		Targetable targetable = Targetable;
		Targetable target = controller.Target;
		
		if (controller.Destination != null)
		{
			return false;
		}
		
		float distance = targetable.Distance(target);

		// Outside polite combat, the actor keeps closing in until it is within the sum of the two
		// Radius values.
		if (!controller.PoliteCombat && distance > target.Radius + targetable.Radius)
		{
			return false;
		}
		
		AIManager manager = AIManager.Instance;

		if (manager.CanCombatantAttack(target, controller) && distance > target.Radius + targetable.Radius)
		{
			return false;
		}
		
		if (manager.IsCombatantLookingToAttack(target, controller) && distance > manager.TargetRadius + 1.0f)
		{
			return false;
		}

		bool isBlocking = Actor.GetRunningAction<ActionBlock>() != null;

		if (isBlocking && !controller.CanMoveWhileBlocking)
		{
			SetMoveToIdle();

			return true;
		}

		if (controller.Mode == AIMode.Melee)
		{
			if (m_currentState == State.Move)
			{
				if (distance <= Mathf.Lerp(manager.TargetRadius + 1.0f, manager.OuterRadius - 1.0f, m_stateFraction))
				{
					SetMoveToIdle();
					
					return true;
				}
			}
			else
			{
				if (manager.IsCombatantInMeleeInner(target, controller) || distance >= manager.TargetRadius + 1.0f)
				{
					SetMoveToIdle();
					
					return true;
				}
			}
		}
		else
		{
			if (m_currentState == State.Move)
			{
				if (distance <= Mathf.Lerp(manager.OuterRadius + 1.0f, manager.RangedRadius - 1.0f, m_stateFraction))
				{
					SetMoveToIdle();
					
					return true;
				}
			}
			else
			{
				if (distance >= manager.OuterRadius + 1.0f)
				{
					SetMoveToIdle();
					
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Mirrors the early keep-moving tests of ConditionalSetIdle and adds range limits: beyond
	/// OuterRadius in Melee or beyond RangedRadius in Ranged. Every positive result goes through
	/// SetIdleToMove.
	/// </summary>
	private bool ConditionalSetMove()
	{
		AIController controller = Controller;
		Targetable targetable = Targetable;
		Targetable target = controller.Target;

		if (controller.Destination != null)
		{
			SetIdleToMove();
			
			return true;
		}
		
		float distance = targetable.Distance(target);

		if (!controller.PoliteCombat && distance > target.Radius + targetable.Radius)
		{
			SetIdleToMove();
			
			return true;
		}
		
		AIManager manager = AIManager.Instance;

		if (manager.CanCombatantAttack(target, controller) && distance > target.Radius + targetable.Radius)
		{
			SetIdleToMove();
			
			return true;
		}
		
		if (manager.IsCombatantLookingToAttack(target, controller) && distance > manager.TargetRadius + 1.0f)
		{
			SetIdleToMove();
			
			return true;
		}
		
		bool isBlocking = Actor.GetRunningAction<ActionBlock>() != null;

		if (!isBlocking || controller.CanMoveWhileBlocking)
		{
			if (controller.Mode == AIMode.Melee)
			{
				if (distance > manager.OuterRadius)
				{
					SetIdleToMove();
					
					return true;
				}
			}
			else
			{
				if (distance > manager.RangedRadius)
				{
					SetIdleToMove();
					
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Only in polite combat. A melee actor flees when closer than TargetRadius and not in the
	/// melee inner set, and a ranged actor flees inside OuterRadius. A recent trap hit also
	/// triggers a flee.
	/// </summary>
	private bool ConditionalSetFlee()
	{
		AIController controller = Controller;
		if (!controller.PoliteCombat)
		{
			return false;
		}
		
		Targetable target = controller.Target;
		
		AIManager manager = AIManager.Instance;
		
		float distance = Targetable.Distance (target);
		if (controller.Mode == AIMode.Melee)
		{
			if (!manager.IsCombatantInMeleeInner(target, controller) && distance < manager.TargetRadius)
			{
				SetIdleToFlee();
				
				return true;
			}
		}
		else
		{
			if (distance < manager.OuterRadius)
			{
				SetIdleToFlee();
				
				return true;
			}
		}

		if (Time.time - controller.LastHitByTime < m_fleeFromTrapTime)
		{
			Hit hit = controller.LastHitBy;
			
			if (hit.Effect != null)
			{
				CombatApplicant appliedBy = CombatUtils.GetTopContainer(hit.Effect.Container) as CombatApplicant;
				if (appliedBy != null)
				{
					Trap trap = appliedBy.GetComponent<Trap>();
					
					if (trap != null)
					{
						SetIdleToFlee();
			
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Only in polite combat. A melee actor inside contact distance steps backward at once,
	/// ignoring the timer. Otherwise each neighbour within three times the actor's own radius
	/// clears at most one direction, tested in the order left, right, forward, backward with a 0.5
	/// dot threshold. A neighbour 45 degrees front-right gives a right dot of 0.707, which clears
	/// Right only.
	/// </summary>
	private bool ConditionalSetStep()
	{
		AIController controller = Controller;
		if (!controller.PoliteCombat)
		{
			return false;
		}

		Transform transform = Actor.transform;
		Targetable targetable = Targetable;
		Targetable target = controller.Target;
		
		AIManager manager = AIManager.Instance;
		
		Step step = Step.All;
		
		if (!CanStep(Step.Left))
		{
			step &= ~Step.Left;
		}
		
		if (!CanStep(Step.Right))
		{
			step &= ~Step.Right;
		}
		
		if (!CanStep(Step.Forward))
		{
			step &= ~Step.Forward;
		}
		
		if (!CanStep(Step.Backward))
		{
			step &= ~Step.Backward;
		}

		float distance = targetable.Distance(target);
		if (controller.Mode == AIMode.Melee)
		{
			if (distance < target.Radius + targetable.Radius && (step & Step.Backward) != 0)
			{
				SetStep(Step.Backward);
				
				return true;
			}
		}

		List<Targetable> nearby = targetable.EnumerateWithinRadius(targetable.Radius * 3.0f, TeamType.All);
		foreach (Targetable other in nearby)
		{
			Vector3 direction = other.transform.position - targetable.transform.position;
			direction.y = 0.0f;
			direction.Normalize();

			float dotLeftRight = Vector3.Dot(direction, transform.right);
			float dotForwardBackward = Vector3.Dot(direction, transform.forward);
			
			if (dotLeftRight < -0.5f)
			{
				step &= ~Step.Left;
			}
			else if (dotLeftRight > 0.5f)
			{
				step &= ~Step.Right;
			}
			else if (dotForwardBackward > 0.5f)
			{
				step &= ~Step.Forward;
			}
			else if (dotForwardBackward < -0.5f)
			{
				step &= ~Step.Backward;
			}
		}
		
		// Steps may not cross the ring's edges. With TargetRadius 2 and a forward distance of 1,
		// Forward is dropped below a distance of 3; with OuterRadius 6 and a backward distance of
		// 1, Backward is dropped above 5.
		Vector2 inRange = new Vector2(manager.TargetRadius, manager.OuterRadius);
		if (controller.Mode == AIMode.Ranged)
		{
			inRange = new Vector2(manager.OuterRadius, manager.RangedRadius);
		}
		
		if (distance < inRange.x + m_stepForwardDistance)
		{
			step &= ~Step.Forward;
		}
		
		if (distance > inRange.y - m_stepBackwardDistance)
		{
			step &= ~Step.Backward;
		}
		
		if (Time.time >= m_nextStepTime || nearby.Any())
		{
			// m_stepIndices is static and shared by every instance; it is cleared before each
			// fill, so it holds no leftovers between calls.
			// Each bit 0..3 is tried once in random order, so a random allowed step is chosen
			// without bias.
			m_stepIndices.Clear();
			m_stepIndices.Add(0);
			m_stepIndices.Add(1);
			m_stepIndices.Add(2);
			m_stepIndices.Add(3);

			while (m_stepIndices.Count > 0)
			{
				int index = UnityEngine.Random.Range(0, m_stepIndices.Count);
				int bit = m_stepIndices[index];

				m_stepIndices.RemoveAt(index);

				Step eachStep = (Step)(1 << bit);
				
				if ((step & eachStep) != 0)
				{
					SetStep(eachStep);
				
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Steps and turns call SetIdle(false), so they do not push back a pending taunt.
	/// </summary>
	private bool ConditionalSetTaunt()
	{
		if (m_canTaunt && Time.time >= m_nextTauntTime)
		{
			SetTaunt();
			
			return true;
		}

		return false;
	}

	/// <summary>
	/// The curve gives the total distance for the current progress, and only the change since the
	/// last call is applied through NavMeshAgent.Move. With a distance of 1 on a linear curve,
	/// progress of 0.25 and then 0.5 moves 0.25 each time. The local direction is rotated by the
	/// current rotation on every call, so the step follows any turning during it.
	/// </summary>
	private void MoveToProgress(float a_progress, StepInfo a_stepInfo)
	{
		float distance = Mathf.Clamp01(a_stepInfo.Curve.Evaluate(a_progress)) * a_stepInfo.Distance;
		float delta = distance - m_lastDistance;
		
		if (delta != 0.0)
		{
			Vector3 diff = Actor.transform.rotation * a_stepInfo.Direction * delta;

			NavMeshAgent.Move(diff);
       }

		m_lastDistance = distance;
    }

	private bool CanFlee()
	{
		AIController controller = Controller;
		Targetable target = controller.Target;
		Vector3 direction = (controller.transform.position - target.transform.position).normalized;
		
		NavMeshHit hit;

		if (NavMeshAgent.Raycast(transform.position + direction * 0.1f, out hit))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// The agent's navmesh raycast toward the step's end point must reach it, and no Targetable may
	/// lie in a cast of the agent's radius and height along that direction.
	/// </summary>
	private bool CanStep(Step a_step)
	{
		Transform transform = Actor.transform;
		UnityEngine.NavMeshAgent nma = NavMeshAgent;
		StepInfo stepInfo = GetStepInfo(a_step);
		Vector3 direction = transform.rotation * stepInfo.Direction;

		NavMeshHit hit;

		if (nma.Raycast(transform.position + direction * stepInfo.Distance, out hit))
		{
			return false;
		}

		Targetable[] cylinder = Targetable.EnumerateWithinCast(direction, stepInfo.Distance, nma.radius, nma.height, TeamType.All).ToArray();

		if (cylinder.Any())
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Accepts single-direction flags only; None, All or any combination throws.
	/// </summary>
	private StepInfo GetStepInfo(Step a_step)
	{
		switch (a_step)
		{
			case Step.Left:
				return new StepInfo()
				{
					Direction = Vector3.left,
					Distance = m_stepLeftDistance,
					Animation = "StepLeft",
					Curve = m_stepLeftCurve,
					Frames = m_stepLeftFrames
				};
			case Step.Right:
				return new StepInfo()
				{
					Direction = Vector3.right,
					Distance = m_stepRightDistance,
					Animation = "StepRight",
					Curve = m_stepRightCurve,
					Frames = m_stepRightFrames
				};
			case Step.Forward:
				return new StepInfo()
				{
					Direction = Vector3.forward,
					Distance = m_stepForwardDistance,
					Animation = "StepForward",
					Curve = m_stepForwardCurve,
					Frames = m_stepForwardFrames
				};
			case Step.Backward:
				return new StepInfo()
				{
					Direction = Vector3.back,
					Distance = m_stepBackwardDistance,
					Animation = "StepBackward",
					Curve = m_stepBackwardCurve,
					Frames = m_stepBackwardFrames
				};
			default:
				throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Picks the candidate nav point nearest the actor within a ring around the target:
	/// TargetRadius + 1 to OuterRadius for melee, OuterRadius + 1 to RangedRadius for ranged.
	/// Points near the last trap hit are skipped, whatever the hit's age. If nothing qualifies, the
	/// destination is the actor's current position.
	/// </summary>
	private void UpdateFleeDestination()
	{
		AIController controller = Controller;
		Targetable target = controller.Target;
		AIManager manager = AIManager.Instance;

		Vector2 inRange = new Vector2(manager.TargetRadius + 1.0f, manager.OuterRadius);
		if (controller.Mode == AIMode.Ranged)
		{
			inRange = new Vector2(manager.OuterRadius + 1.0f, manager.RangedRadius);
		}
		
		List<Vector3> nearby = Level.Instance.GetNavPointsInRange (target.transform.position, inRange);

		Vector3? trapPosition = null;

		Hit hit = controller.LastHitBy;
		if (hit.Effect != null)
		{
			CombatApplicant appliedBy = CombatUtils.GetTopContainer(hit.Effect.Container) as CombatApplicant;
			if (appliedBy != null)
			{
				Trap trap = appliedBy.GetComponent<Trap>();
				
				if (trap != null)
				{
					trapPosition = hit.Position;
				}
			}
		}

		m_fleeDestination = controller.transform.position;
		float bestDistance = float.MaxValue;
		
		for (int i = 0; i < nearby.Count; ++i)
		{
			Vector3 point = nearby[i];

			float distance = Vector3.Distance(controller.transform.position, point);

			if (distance < bestDistance)
			{
				if (!trapPosition.HasValue || Vector3.Distance(trapPosition.Value, point) > m_fleeFromTrapRadius)
				{
					m_fleeDestination = point;
					bestDistance = distance;
				}
			}
		}

		m_nextFleeUpdate = Time.time + m_fleeUpdateDelay;
	}

	/// <summary>
	/// Returns 0 when the left foot lies further along the facing direction than the right foot,
	/// and 1 otherwise, including ties.
	/// </summary>
	private float CalculateFoot()
	{
		AIController controller = Controller;
		Transform footLeft = controller.Model.FindAttachNode(m_footLeft);
		Transform footRight = controller.Model.FindAttachNode(m_footRight);
		
		Vector3 position = controller.transform.position;
		Vector3 forward = controller.transform.forward;
		
		float leftDot = Vector3.Dot(forward, footLeft.position - position);
		float rightDot = Vector3.Dot(forward, footRight.position - position);
		if (leftDot > rightDot)
		{
			return 0.0f;
		}
		else
		{
			return 1.0f;
		}
	}

	private void OnTauntExit()
	{
		SetIdle(true);
	}

	/// <summary>
	/// The animator can leave a turn after ProcessIdleTurn has already changed state; this check
	/// prevents that late exit from overriding the newer state.
	/// </summary>
	private void OnTurnExit()
	{
		if (m_currentState == State.IdleTurn)
		{
			SetIdle(false);
		}
	}
}
