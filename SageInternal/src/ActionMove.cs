using UnityEngine;
using System;

/// <summary>
/// Player locomotion driven by stick input, with three states: idle, run, and canned turn
/// animations for sharp turns.
/// </summary>
public class ActionMove : Action
{
	[SerializeField]
	private float m_rotationRate = 360.0f;		// How fast in degrees per second we can rotate

	[SerializeField]
	private float m_accelerationTime = 0.5f;		// How many seconds it takes to reach full run speed

	[SerializeField]
	private float m_turnDurationIdle90 = 0.25f;		// How long to spend turning 90 degrees from an idle

	[SerializeField]
	private float m_turnDurationIdle180 = 0.5f;		// How long to spend turning 180 degrees from an idle

	[SerializeField]
	private float m_turnDurationRun = 0.5f;			// How long to spend turning 180 degrees from a run

	private Vector2 m_inputDirection;
	private float[] m_inputMagnitudeBuffer;
	private int m_inputBufferIndex;
	private State m_state;
	private float m_stateTime;
	private State m_previousState;
	private Quaternion m_turnFrom;
	private Quaternion m_turnTo;
	private string m_turnAnimation;
	private float? m_turnAnimationStartTime;
	private float m_turnAnimationDuration;

	private PlayerController Controller
	{
		get { return Actor.GetComponent<PlayerController>(); }
	}

	private SageController Animator
	{
		get { return Controller.Animator; }
	}

	private NavMeshAgent NavMeshAgent
	{
		get { return Actor.GetComponent<NavMeshAgent>(); }
	}

	private Vector2 Input
	{
		get
		{
			// The direction keeps the last nonzero input, so a released stick still points the way
			// it last did.
			Vector2 dir = m_inputDirection;

			// Scale by the average magnitude in the last bunch update
			float sum = 0.0f;

			for(int a = 0; a < m_inputMagnitudeBuffer.Length; ++a)
			{
				sum += m_inputMagnitudeBuffer[a];
			}

			// Averaging over six frames smooths out brief dips in stick magnitude.
			float factor = sum / m_inputMagnitudeBuffer.Length;
			return dir * factor;
		}

		set
		{
			float magnitude = value.magnitude;

			if(magnitude > 0.0f)
			{
				m_inputDirection = value.normalized;
			}

			m_inputMagnitudeBuffer[m_inputBufferIndex] = magnitude;

			for(int a = 0; a < m_inputMagnitudeBuffer.Length; ++a)
			{
				// Raising every slot to the new magnitude makes a push take full effect at once,
				// while a release only fades as slots are overwritten one per frame.
				m_inputMagnitudeBuffer[a] = Mathf.Max(m_inputMagnitudeBuffer[a], magnitude);
			}

			if(++m_inputBufferIndex == m_inputMagnitudeBuffer.Length)
			{
				m_inputBufferIndex = 0;
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// More than this is basically always redundant
		m_inputMagnitudeBuffer = new float[6];
	}

	public override bool Begin()
	{
		if(!base.Begin())
		{
			return false;
		}

		SageController animator = Animator;
		animator.SendMessage("Trigger", "ForceIdle");

		// Stop
		NavMeshAgent.SetDestination(Actor.transform.position);
		NavMeshAgent.Stop();

		// Set state
		SetIdle();
		return true;
	}

	public override bool Process()
	{
		if(!base.Process())
		{
			return false;
		}

		// Grab input
		Input = InputManager.Instance.GetRelativeAxis(InputAxis.Move);

		switch(m_state)
		{
			case State.Idle: ProcessIdle(); break;
			case State.Move: ProcessMove(); break;
			case State.Turn: ProcessTurn(); break;
			default: throw new NotSupportedException();
		}

		return true;
	}

	public override void Complete()
	{
		for(int a = 0; a < m_inputMagnitudeBuffer.Length; ++a)
		{
			m_inputMagnitudeBuffer[a] = 0.0f;
		}

		base.Complete();
	}

	private void SetIdle()
	{
		// Go into the idle state
		m_previousState = m_state;
		m_state = State.Idle;
		m_stateTime = Time.time;

		// Play idle animation
		Animator.SetFloat("MoveSpeed", 0.0f);
		Animator.SendMessage("Trigger", "Idle");
	}

	private void SetMove(bool a_skipAccelerate)
	{
		m_previousState = m_state;
		m_state = State.Move;
		m_stateTime = Time.time;

		float moveSpeed = 0.0f;

		if(a_skipAccelerate)
		{
			// Backdating the state time makes acceleration already complete, for continuing a run
			// after a turn.
			m_stateTime -= m_accelerationTime;
			moveSpeed = 1.0f;
		}

		// Play move animation
		Animator.SetFloat("MoveSpeed", moveSpeed);
		Animator.SendMessage("Trigger", "Move");
	}

	private void SetTurn(Vector3 a_direction)
	{
		// Don't overwrite the idle/move
		if(m_state != State.Turn)
		{
			m_previousState = m_state;
		}

		m_state = State.Turn;
		m_stateTime = Time.time;

		// Determine whether it's 90 or 180, to which direction
		float angle = Vector3.Angle(Actor.transform.forward, a_direction);

		// This gets us the angle, we need the signedness
		if(Vector3.Dot(Actor.transform.right, a_direction) < 0.0f)
		{
			angle = -angle;
		}

		string animation = string.Empty;
		float turnDuration = 0.0f;

		if(m_previousState == State.Idle)
		{
			if(Mathf.Abs(angle) > 135.0f)
			{
				if(angle > 0.0f)
				{
					animation = "IdleTurnRight180";
					// Capping at 179 keeps the target rotation from flipping sides at exactly 180.
					angle = Mathf.Min(179.0f, angle);
				}
				else
				{
					animation = "IdleTurnLeft180";
					angle = Mathf.Max(-179.0f, angle);
				}

				turnDuration = m_turnDurationIdle180;
			}
			else if(Mathf.Abs(angle) > 45.0f)
			{
				if(angle > 0.0f)
				{
					animation = "IdleTurnRight90";
				}
				else
				{
					animation = "IdleTurnLeft90";
				}

				turnDuration = m_turnDurationIdle90;
			}
			else
			{
				// Run back into the Move state
				SetMove(false);
				return;
			}
		}
		else if(m_previousState == State.Move)
		{
			if(Mathf.Abs(angle) > 135.0f)
			{
				if(angle > 0.0f)
				{
					animation = "RunTurnRight";
					angle = Mathf.Min(179.0f, angle);
				}
				else
				{
					animation = "RunTurnLeft";
					angle = Mathf.Max(-179.0f, angle);
				}

				turnDuration = m_turnDurationRun;
			}
			else
			{
				// Run back into the Move state
				SetMove(true);
				return;
			}
		}

		// Play the appropriate animation
		m_turnAnimation = animation;
		// The slerp starts only once the turn state is entered, through OnTurnAnimationEnter.
		m_turnAnimationStartTime = null;
		m_turnAnimationDuration = turnDuration;

		Animator.SetFloat("MoveSpeed", m_previousState == State.Idle ? 0.0f : 1.0f);
		Animator.SetStateEnteredDelegate("Move", m_turnAnimation, OnTurnAnimationEnter);
		Animator.SetStateExitedDelegate("Move", m_turnAnimation, OnTurnAnimationExit);
		Animator.SendMessage("Trigger", m_turnAnimation);

		// Configure the turn
		m_turnFrom = Actor.transform.rotation;
		m_turnTo = Quaternion.Euler(0.0f, angle, 0.0f) * m_turnFrom;
	}

	private void ProcessIdle()
	{
		// If we have input, turn in that direction
		Vector2 input = Input;

		if(input.magnitude == 0.0f)
		{
			return;
		}

		// Relative axes are in world space
		Vector3 raw = new Vector3(input.x, 0.0f, input.y);
		Vector3 direction = raw.normalized;
		SetTurn(direction);
	}

	private void ProcessMove()
	{
		// For the first 0.1 seconds of a run, releasing the stick or reversing it won't interrupt.
		bool moveFrameFinished = (Time.time - m_stateTime) >= 0.1f;

		Vector2 input = Input;

		if(moveFrameFinished && input.magnitude == 0.0f)
		{
			SetIdle();
			return;
		}

		// Relative axes are in world space
		Vector3 direction = new Vector3(input.x, 0.0f, input.y);

		if(direction.magnitude == 0.0f)
		{
			direction = Actor.transform.forward;
		}

		Vector3 desired = direction.normalized;

		// Determine how far we need to turn
		float angle = Vector3.Angle(Actor.transform.forward, desired);

		if(moveFrameFinished && angle > 135.0f)
		{
			SetTurn(desired);
		}
		else
		{
			// Rotate my transform towards the new direction
			Quaternion rotation = Quaternion.RotateTowards(Actor.transform.rotation,
				Quaternion.LookRotation(desired),
				m_rotationRate * Time.deltaTime);

			Actor.transform.rotation = rotation;

			// Move me based on input
			float acceleration = Mathf.Clamp((Time.time - m_stateTime) / m_accelerationTime, 0.15f, 1.0f);
			Vector3 move = Actor.transform.forward * direction.magnitude *
				(Controller.CalculateMoveSpeed() * Time.deltaTime * acceleration);

			NavMeshAgent.Move(move);

			if(Time.deltaTime > 0.0f)
			{
				// Update the animator speed
				float actualSpeed = move.magnitude / Time.deltaTime;
				// The animator speed is relative to base move speed, so speed buffs make the blend
				// run above 1.
				Animator.SetFloat("MoveSpeed", actualSpeed / Controller.MoveSpeed.BaseValue);
			}
		}
	}

	private void ProcessTurn()
	{
		// Slerp my value of forward toward the target direction
		if(m_turnAnimationStartTime.HasValue)
		{
			float progress = Mathf.Clamp01((Time.time - m_turnAnimationStartTime.Value) / m_turnAnimationDuration);

			if(string.IsNullOrEmpty(m_turnAnimation))
			{
				// If the turn animation ended before its duration elapsed, snap to the final
				// rotation.
				progress = 1.0f;
			}

			Actor.transform.rotation = Quaternion.Slerp(m_turnFrom, m_turnTo, progress);
		}

		if(string.IsNullOrEmpty(m_turnAnimation))
		{
			// A turn started from a run goes back to full speed; one from idle accelerates again.
			SetMove(m_previousState == State.Move);
		}
	}

	// Callback when starting a turn animation
	private void OnTurnAnimationEnter()
	{
		m_turnAnimationStartTime = Time.time;
	}

	// Callback when ending a turn animation
	private void OnTurnAnimationExit()
	{
		Animator.SetStateEnteredDelegate("Move", m_turnAnimation, null);
		Animator.SetStateExitedDelegate("Move", m_turnAnimation, null);

		// Clearing the name is what tells ProcessTurn the turn is over.
		m_turnAnimation = null;
	}

	private enum State
	{
		Idle,		// Not moving
		Move,		// Moving from basic input
		Turn,		// Moving to perform a more drastic turn (another 90 or a full 180)
	}
}
