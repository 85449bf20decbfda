/*
 * Runs the hermit's bomb attack as a three-state sequence: retreat to a point, throw a random
 * number of bombs at the player, walk to an engage point, then complete. While it runs, the hermit
 * is untargetable, blocks at a full angle and moves without obstacle avoidance. Begin saves the
 * old agent and block settings, and Complete restores them. Movement states advance when the agent
 * arrives. The throw state is driven by animation exits, named Invokes and animation events that
 * spawn and release the bomb.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActionHermitBomb : Action, ICombatEffectContainer
{
	private enum State
	{
		Retreat,
		Throw,
		Engage
	}

	[SerializeField]
	private Transform m_effects = null;

	[SerializeField]
	private Transform m_bombPrefab = null;

	[SerializeField]
	private string m_bombAttach = "bomb";

	[SerializeField]
	private float m_moveSpeedScale = 1.0f;

	[SerializeField]
	private int m_minimumBombsToThrow = 3;

	[SerializeField]
	private int m_maximumBombsToThrow = 5;

	[SerializeField]
	private string m_pickupAnimaton = "BombPickup";

	[SerializeField]
	private string m_throwAnimation = "BombThrow";

	[SerializeField]
	private float m_holdDuration = 2.0f; // Seconds.

	[SerializeField]
	private float m_throwDelay = 1.0f; // Seconds.

	private State m_state = State.Retreat;
	private ObstacleAvoidanceType m_oldObstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
	private float m_oldBlockAngle = 0.0f;
	private bool m_oldForceBlock = false;
	private Transform m_bomb = null;
	private int m_bombsToThrow = 0;

	CombatCategory ICombatEffectContainer.Category { get { return CombatCategory.Ability; } }
	CombatStage ICombatEffectContainer.Stage { get { return CombatStage.Execution; } }

	HermitController Controller { get { return Actor.GetComponent<HermitController>(); } }

	SageController Animator { get { return Controller.Model.Animator; } }

	Targetable Targetable { get { return Actor.GetComponent<Targetable>(); } }

	NavMeshAgent NavMeshAgent { get { return Actor.GetComponent<NavMeshAgent>(); } }

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}

		Targetable.enabled = false;

		var animator = Animator;
		animator.SetStateExitedDelegate("Default", m_pickupAnimaton, OnPickupAnimationExit);
		animator.SetStateExitedDelegate("Default", m_throwAnimation, OnThrowAnimationExit);

		var animatorEvents = AnimatorEvents.Get(animator);
		animatorEvents.OnAnimationEvent += OnAnimationEvent;

		var agent = NavMeshAgent;
		agent.speed = Controller.CalculateMoveSpeed() * m_moveSpeedScale;
		m_oldObstacleAvoidanceType = agent.obstacleAvoidanceType;
		// The previous avoidance type is saved so Complete can put it back.
		agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;

		var controller = Controller;
		m_oldBlockAngle = controller.BlockAngle;
		m_oldForceBlock = controller.ForceBlock;
		// Widens blocking to a full 360 degrees and forces it on; Complete restores the saved
		// values.
		controller.BlockAngle = 360.0f;
		controller.ForceBlock = true;

		SetStateRetreat();

		return true;
	}

	public override bool Process()
	{
		if (!base.Process())
		{
			return false;
		}

		switch (m_state)
		{
			case State.Retreat:
			case State.Engage:
				{
					var agent = NavMeshAgent;
					// Arrival means within 0.1 units of the destination, measured in 3D. The Throw
					// state is not polled here and advances only from OnThrowAnimationExit.
					float distance = Vector3.Distance(agent.destination, agent.transform.position);
					if (distance < 0.1f)
					{
						Animator.SetFloat("MoveSpeed", 0.0f);
						GotoNextState();
					}
					break;
				}
		}

		return true;
	}

	public override void Complete()
	{
		Targetable.enabled = true;

		// Cancelling both named invokes stops a pending pickup or throw when the action ends
		// partway through.
		CancelInvoke("Throw");
		CancelInvoke("StartThrow");

		// A bomb is held between the pickup and throw events, so ending in that gap destroys it
		// here.
		if (m_bomb != null)
		{
			ObjectUtils.Destroy(m_bomb.gameObject);
			m_bomb = null;
		}

		var controller = Controller;
		controller.BlockAngle = m_oldBlockAngle;
		controller.ForceBlock = m_oldForceBlock;

		var agent = NavMeshAgent;
		agent.Stop();
		agent.obstacleAvoidanceType = m_oldObstacleAvoidanceType;

		var animator = Animator;
		animator.SetStateExitedDelegate("Default", m_pickupAnimaton, null);
		animator.SetStateExitedDelegate("Default", m_throwAnimation, null);

		var animatorEvents = AnimatorEvents.Get(animator);
		animatorEvents.OnAnimationEvent -= OnAnimationEvent;

		base.Complete();
	}

	void SetStateRetreat()
	{
		m_state = State.Retreat;

		var agent = NavMeshAgent;
		agent.SetDestination(HermitDescriptor.Instance.BombRetreat.position);

		SageController animator = Animator;
		animator.SetFloat("MoveSpeed", 1.0f);
	}

	void SetStateThrow()
	{
		m_state = State.Throw;
		Actor.transform.rotation = HermitDescriptor.Instance.BombRetreat.rotation;
		// Random.Range with integers excludes the upper bound, so adding 1 makes the count
		// inclusive: 3 to 5 with the defaults.
		m_bombsToThrow = UnityEngine.Random.Range(m_minimumBombsToThrow, m_maximumBombsToThrow + 1);

		StartThrow();
	}

	void SetStateEngage()
	{
		m_state = State.Engage;

		var agent = NavMeshAgent;
		agent.SetDestination(HermitDescriptor.Instance.BombEngage.position);

		SageController animator = Animator;
		animator.SetFloat("MoveSpeed", 1.0f);
	}

	void GotoNextState()
	{
		switch (m_state)
		{
			case State.Retreat:
				{
					SetStateThrow();
					break;
				}
			case State.Throw:
				{
					SetStateEngage();
					break;
				}
			case State.Engage:
				{
					Complete();
					break;
				}

			default:
				{
					// Any other state value throws.
					throw new System.NotSupportedException();
				}
		}
	}

	void OnPickupAnimationExit()
	{
		// Holds the bomb for m_holdDuration before Throw runs.
		Invoke("Throw", m_holdDuration);
	}

	void OnThrowAnimationExit()
	{
		// The count was already decremented in Throw. Starting at 3, pickup and throw repeat three
		// times, and the third throw's exit, at 0, moves on to Engage.
		if (m_bombsToThrow > 0)
		{
			Invoke("StartThrow", m_throwDelay);
		}
		else
		{
			GotoNextState();
		}
	}

	void Throw()
	{
		// Invoked by name from OnPickupAnimationExit, so the method name must stay "Throw".
		--m_bombsToThrow;
		Animator.SendMessage("Trigger", m_throwAnimation);
	}

	void StartThrow()
	{
		Animator.SendMessage("Trigger", m_pickupAnimaton);
	}

	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		// Accepts events only from the pickup and throw states.
		if (!a_animatorEvents.IsEventFromState(m_pickupAnimaton, a_animationEvent) && !a_animatorEvents.IsEventFromState(m_throwAnimation, a_animationEvent))
		{
			return;
		}

		switch (a_animationEvent.stringParameter)
		{
			case "pickup":
				{
					OnPickup();
					break;
				}
			case "throw":
				{
					OnThrow();
					break;
				}
		}

		return;
	}

	private void OnPickup()
	{
		Transform attachNode = Controller.Model.FindAttachNode(m_bombAttach);
		// Spawns the held bomb at the model's attach node named by m_bombAttach.
		m_bomb = ObjectUtils.Instantiate<Transform>(m_bombPrefab, attachNode);
	}

	private void OnThrow()
	{
		Vector3 playerPosition = PlayerController.Instance.transform.position;
		// Effects target the player's position at the moment of the throw event, not a Targetable.
		CombatEffect.Apply(this, new CombatTarget(playerPosition), Actor.transform);

		ObjectUtils.Destroy(m_bomb.gameObject);
		m_bomb = null;
	}

	public Targetable Source { get { return Targetable; } }

	public Model Model { get { return Controller.Model; } }

	public EffectSet EffectSet { get { return Controller.EffectSet; } }

	/// <summary>
	/// Effects are the CombatEffect children of m_effects, or of this object's transform when none
	/// is set.
	/// </summary>
	public IEnumerable<CombatEffect> CombatEffects { get { return ObjectUtils.GetChildren<CombatEffect>((m_effects != null) ? m_effects : transform); } }

	public CombatSourceInfo CombatSourceInfo { get { return null; } }

	public bool IsBlockable { get { return false; } }

	public bool IsInterceptable { get { return false; } }
}
