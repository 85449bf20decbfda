/*
 * Runs an AI lunge that either latches onto its target or misses. Begin faces the target
 * horizontally, parks the NavMeshAgent with obstacle avoidance off and turns off physics collision
 * between the two actors' colliders. It then triggers m_animation and starts a Move that closes to
 * m_dashMoveOffset short of the target. The attach event checks CanHit: on a hit it triggers the
 * hit animation, posts StimulusRatmanKingReaction to the target's actor, lerps onto the target
 * with Attach and runs the hit move; otherwise it triggers the miss animation and runs the miss
 * move. Leaving either the hit or the miss state calls Complete, which unhooks the animator,
 * reports to AIManager and restores collision, avoidance, animator speed and any running trail.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActionDashRatmanKing : 
	Action, 
	IActionAICombat,
	IActionCondition,
	IActionTarget,
	ICombatEffectContainer
{
	/// <summary>
	/// Children of this transform supply CombatEffects; when it is unset, this component's own
	/// transform is used instead.
	/// </summary>
	[SerializeField] Transform m_effects;
	
	/// <summary>
	/// Seconds Attach takes to lerp from the actor's position onto the target.
	/// </summary>
	[SerializeField] float m_attachDuration = 0.1f;
	/// <summary>
	/// Separation limit for CanHit, scaled by Controller.AIScale, so 2.5 at a scale of 1.2 allows
	/// up to 3.0.
	/// </summary>
	[SerializeField] float m_maximumSeparation = 2.5f;
	/// <summary>
	/// Compared against Targetable.Angle to the target in CanHit; both limits must hold strictly.
	/// </summary>
	[SerializeField] float m_maximumAngle = 45.0f;	
	
	/// <summary>
	/// Animator global speed during an antic, also applied to Move's timers so the movement slows
	/// in step.
	/// </summary>
	[SerializeField] float m_anticSpeed = 0.15f;		
		
	[SerializeField] string m_animation = "King";	
	
	[SerializeField] string m_animationHit = "KingHit";
	[SerializeField] string m_animationMiss = "KingMiss";
	
	/// <summary>
	/// Distance the dash stops short of the target.
	/// </summary>
	[SerializeField] float m_dashMoveOffset = 2.0f;
	[SerializeField] AnimationCurve m_dashMoveCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	/// <summary>
	/// All move frame counts here are converted at 30 per second, so 20 frames last about 0.67
	/// seconds.
	/// </summary>
	[SerializeField] int m_dashMoveFrames = 20;	
	[SerializeField] int m_dashMoveStartFrame = 0;
	
	[SerializeField] float m_hitDistance = 1.0f;
	[SerializeField] AnimationCurve m_hitMoveCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	[SerializeField] int m_hitMoveFrames = 20;	
	[SerializeField] int m_hitMoveStartFrame = 0;
	
	[SerializeField] float m_missDistance = 1.0f;
	[SerializeField] AnimationCurve m_missMoveCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	[SerializeField] int m_missMoveFrames = 20;	
	[SerializeField] int m_missMoveStartFrame = 0;	
	
	/// <summary>
	/// EffectSet trigger names fired by the trail_start and trail_stop events.
	/// </summary>
	[SerializeField] string m_trailStart = null;
	[SerializeField] string m_trailStop = null;
	
	private Targetable m_target;
	private Vector3 m_direction;
	private ObstacleAvoidanceType m_oldObstacleAvoidanceType;
	
	private float? m_parryTime;
	private float m_dashDistance;
	/// <summary>
	/// Reset to 0 by each Move as it starts; MoveToProgress moves only the difference from it.
	/// </summary>
	private float m_lastDistance;
	
	/// <summary>
	/// Set by every attach event, whichever branch it takes, and reported to AIManager in Complete.
	/// </summary>
	private bool m_hasHit;
	
	private bool m_isPlayingAntic;
	
	/// <summary>
	/// True while a trail effect runs, so Complete can stop one the animation left running.
	/// </summary>
	private bool m_trail;
	
	CombatCategory ICombatEffectContainer.Category { get { return CombatCategory.Ability; } }
	CombatStage ICombatEffectContainer.Stage { get { return CombatStage.Start; } }
		
	/// <summary>
	/// Read by the target's reaction action to turn back toward this actor.
	/// </summary>
	public Vector3 Direction { get { return m_direction; } }
	
	private AIController	Controller 	{ get { return Actor.GetComponent<AIController>(); } }
	
	private SageController Animator { get { return Controller.Animator; } }
		
	private NavMeshAgent NavMeshAgent { get { return Actor.GetComponent<NavMeshAgent>(); } }
	
	private Targetable Targetable {	get { return Actor.GetComponent<Targetable>(); } }	
	
	/// <summary>
	/// Computed on each read from m_target's current distance and angle.
	/// </summary>
	private bool CanHit
	{
		get 
		{
			Targetable ours = Targetable;
			
			float distance = ours.Distance(m_target);
			float angle = ours.Angle(m_target);
			
			return distance < m_maximumSeparation * Controller.AIScale && angle < m_maximumAngle;
		}
	}
	
	public override bool Begin()
    {
		if (!base.Begin())
		{
			return false;
		}
		
		m_target = Controller.Target;
		
		m_direction = m_target.transform.position - Actor.transform.position;
		m_direction.y = 0;
		m_direction.Normalize();
		
		Actor.transform.rotation = Quaternion.LookRotation(m_direction);
		
		NavMeshAgent.SetDestination(Actor.transform.position);		
		NavMeshAgent.Stop();
		
		m_oldObstacleAvoidanceType = NavMeshAgent.obstacleAvoidanceType;
		NavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
		
		// m_target must be set first, since IgnoreCollision reads its collider; Complete turns
		// collision back on.
		IgnoreCollision(true);
		
		SageController animator = Animator;
		if (animator != null)
		{
			animator.SendMessage("Trigger", m_animation);	
			animator.SetStateExitedDelegate("Default", m_animationHit, OnAnimationHitExit);
			animator.SetStateExitedDelegate("Default", m_animationMiss, OnAnimationMissExit);
			
			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);			
			animatorEvents.OnAnimationEvent += OnAnimationEvent;	
		}
		
		// Straight-line distance minus the offset: a target 8 away with an offset of 2 gives a 6
		// unit dash.
		m_dashDistance = Vector3.Distance(m_target.transform.position, Actor.transform.position) - m_dashMoveOffset;
		
		StartCoroutine(Move(m_dashMoveCurve, m_dashMoveStartFrame, m_dashMoveFrames, m_dashDistance));
		
		return true;
	}
	
	public override void Complete()
	{
		SageController animator = Animator;
		if (animator != null)
		{
			animator.SetStateExitedDelegate("Default", m_animationHit, null);
			animator.SetStateExitedDelegate("Default", m_animationMiss, null);	
			
			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);			
			animatorEvents.OnAnimationEvent -= OnAnimationEvent;
		}
		
		AIManager.Instance.OnCombatantMeleeAttack(m_target, Controller, m_hasHit);
		
		NavMeshAgent.obstacleAvoidanceType = m_oldObstacleAvoidanceType;
		
		IgnoreCollision(false);

        OnParryWindowClose();
        m_parryTime = null;
		
		m_hasHit = false;
		
		// Restores the animator speed an antic left slowed, as PlayAntic is stopped below before it can.
		if (animator != null)
		{
			animator.SetGlobalSpeed(1.0f);
		}
		
		m_isPlayingAntic = false;
		
		if (m_trail)
		{
			OnTrailStop();
		}
        
		// Also stops Attach and any Move still running.
		StopAllCoroutines();
		
		base.Complete();
	}
	
	private void IgnoreCollision(bool a_ignore)
	{
		Collider ourCollider = Targetable.Shape.collider;
		
		Collider theirCollider = m_target.Shape.collider;
		
		// Affects only this one pair of colliders.
		Physics.IgnoreCollision(ourCollider, theirCollider, a_ignore);
	}
	
	/// <summary>
	/// Plays one curve-driven move after a start delay and is never cut short; both timers slow to
	/// m_anticSpeed during an antic.
	/// </summary>
	private IEnumerator Move(AnimationCurve a_curve, int a_startFrame, int a_frames, float a_distance)
	{
		m_lastDistance = 0.0f;
		
		float timer = 0.0f;
		
		// delay 
		float moveStartTime = a_startFrame / 30.0f;
		
		while (timer < moveStartTime)
		{
			float dt = Time.deltaTime;
			if (m_isPlayingAntic)
			{
				dt *= m_anticSpeed;
			}
			
			timer += dt;
			yield return null;
		}
		
		// Carries the delay's overshoot into the move so no time is lost.
		timer -= moveStartTime;
		
		float moveTime = a_frames / 30.0f;
		
		// move
		while (timer < moveTime)
		{
			float moveProgress = Mathf.Clamp01(timer / moveTime);
			MoveToProgress(moveProgress, a_curve, a_distance);
			
			float dt = Time.deltaTime;
			if (m_isPlayingAntic)
			{
				dt *= m_anticSpeed;
			}
			
			timer += dt;				
			yield return null;
		}
		
		// Snaps to the end of the curve once time runs out.
		MoveToProgress(1.0f, a_curve, a_distance);
	}
	
	private void MoveToProgress(float a_progress, AnimationCurve a_curve, float a_distance) 
	{	
		float curveValue = a_curve.Evaluate(a_progress);
	
		// Clamping keeps the move within a_distance; a distance of 6 with a curve value of 0.5
		// gives 3.
		float offset = Mathf.Clamp01(curveValue) * a_distance;		
		
		float curveDelta = offset - m_lastDistance;
		
		if (curveDelta != 0.0f) 
        {
			Vector3 movement = m_direction * curveDelta;
			
			NavMeshAgent.Move(movement);	
        }
        
        m_lastDistance = offset;
    }
	
	/// <summary>
	/// Each frame lerps from the start position toward the target's current position, so it follows
	/// a moving target; 0.05 seconds into a 0.1 second duration it is halfway, and the final line
	/// snaps exactly onto the target.
	/// </summary>
	private IEnumerator Attach()
	{
		Actor actor = Actor;
		Transform transform = actor.transform;
		Vector3 from = transform.position;
		
		float time = Time.time;
		
		while (Time.time - time < m_attachDuration)
		{		
			float x = (Time.time - time) / m_attachDuration;		
			transform.position = Vector3.Lerp(from, m_target.transform.position, x);
			
			yield return null;
		}
		
		transform.position = m_target.transform.position;
	}	

	private void OnAnimationHitExit()
	{		
		Complete();
	}
	
	private void OnAnimationMissExit()
	{
		Complete();
	}
	
	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		// Only events from the lunge, hit and miss states are handled.
		if (!a_animatorEvents.IsEventFromState(m_animation, a_animationEvent) &&
			!a_animatorEvents.IsEventFromState(m_animationHit, a_animationEvent) &&
			!a_animatorEvents.IsEventFromState(m_animationMiss, a_animationEvent))
		{
			return;
		}		
		
		switch (a_animationEvent.stringParameter)
		{
		case "attach": OnAttach(); break;
		case "hit": OnHit(); break;
		case "parry": OnParryWindowOpen(); break;
		case "antic_start": OnStartAntic(); break;
		case "antic_stop": OnStopAntic(); break;
		case "trail_start": OnTrailStart(); break;
		case "trail_stop": OnTrailStop(); break;
		}		
	}
	
	private void OnAttach()
	{
		m_hasHit = true;
		
		if (CanHit)
		{			
			Animator.SendMessage("Trigger", m_animationHit);	
			
			Actor actor = m_target.GetComponent<Actor>();
			// The stimulus carries this action, whose Direction the reaction uses to set its
			// facing.
			actor.PostStimulus(new StimulusRatmanKingReaction(this));
			
			// Attach and the hit move run at the same time.
			StartCoroutine(Attach());
		
			StartCoroutine(Move(m_hitMoveCurve, m_hitMoveStartFrame, m_hitMoveFrames, m_hitDistance));
		}
		else
		{
			Animator.SendMessage("Trigger", m_animationMiss);			
			
			StartCoroutine(Move(m_missMoveCurve, m_missMoveStartFrame, m_missMoveFrames, m_missDistance));
		}
		
		// The parry window ends at the attach event in both branches.
		OnParryWindowClose();
	}
	
	private void OnHit()
	{
		// Effects target m_target itself rather than a position.
		CombatEffect.Apply(this, new CombatTarget(m_target), Actor.transform);
	}
	
	private void OnParryWindowOpen()
	{
		m_parryTime = Time.time;
		
		// The parry effect is started as unblockable, matching IsBlockable.
		CombatUtils.StartParryEffect(EffectSet, Model, false);
	}
    
    private void OnParryWindowClose()
    {
		if (m_parryTime != null)
		{		
			CombatUtils.StopParryEffect(EffectSet, Model, false);
		}
    }
	
	private void OnStartAntic()
	{
		m_isPlayingAntic = true;
		
		StartCoroutine(PlayAntic());
	}
	
	private void OnStopAntic()
	{
		m_isPlayingAntic = false;
	}
	
	private IEnumerator PlayAntic()
	{
		Animator.SetGlobalSpeed(m_anticSpeed);
		
		while (m_isPlayingAntic)
		{
			yield return null;
		}

		Animator.SetGlobalSpeed(1.0f);		
	}
	
	
	private void OnTrailStart()
	{
		m_trail = true;
		
		EffectSet.Trigger(m_trailStart, Model);
	}		
	
	private void OnTrailStop()
	{
		m_trail = false;
		
		EffectSet.Trigger(m_trailStop, Model);
	}
			
	// IActionAICombat
	
	public bool Check()
	{
		// Usable only when there is a target and the straight nav mesh path to it is unblocked.
		Targetable target = Controller.Target;
		if (target == null)
		{
			return false;
		}
		
		NavMeshHit hitInfo;
		if (NavMeshAgent.Raycast(target.transform.position, out hitInfo))
		{
			return false;
		}
		
		return true;
	}
	
	// IActionTarget
	
	public Targetable Target { get { return m_target; } }	
		
	public bool IsPolite { get { return true; } }
	
	// ICombatEffectContainer
	
	public Targetable Source	{ get { return Targetable; } }		
	public Model Model { get { return Controller.Model; } }
	public EffectSet EffectSet { get { return Controller.EffectSet; } }
	public IEnumerable<CombatEffect> CombatEffects { get { return ObjectUtils.GetChildren<CombatEffect>(m_effects != null ? m_effects : transform); } }
	public CombatSourceInfo CombatSourceInfo { get { return null; } }
	public bool IsBlockable { get { return false; } }
	public bool IsInterceptable { get { return false; } }
}
