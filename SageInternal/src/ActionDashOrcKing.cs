/*
 * Runs an AI dash attack. Begin turns the actor toward its target on the horizontal plane and
 * parks the NavMeshAgent with obstacle avoidance off. It then triggers the move animation and
 * starts Move, which slides the actor along m_moveCurve through MoveToProgress. The dash ends when
 * the full distance is covered, a nav mesh edge blocks the path or a non-ally is struck. The
 * move-end trigger follows; leaving the attack state schedules the attack-end trigger after
 * m_attackLoopDuration, and leaving that state calls Complete, which unhooks the animator, reports
 * to AIManager and restores obstacle avoidance and animator speed. Animation events open the parry
 * window, apply the hit and start or stop the antic slow-down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActionDashOrcKing : Action, IActionAICombat, IActionCondition, IActionTarget, ICombatEffectContainer
{
	/// <summary>
	/// Children of this transform supply CombatEffects; when it is unset, this component's own
	/// transform is used instead.
	/// </summary>
	[SerializeField] Transform m_effects;
	
	/// <summary>
	/// Hit posted to this actor when an ally lies in the dash path; Start points its Container at
	/// this action.
	/// </summary>
	[SerializeField] CombatEffectHit m_allyHit;
	
	/// <summary>
	/// Frames are converted at 30 per second, so 6 frames delay the move by 0.2 seconds and
	/// m_moveFrames of 20 gives a move of about 0.67 seconds.
	/// </summary>
	[SerializeField] int m_moveStartFrame = 0;	
	[SerializeField] string m_animationMove = "DashMove";
	[SerializeField] string m_animationMoveEnd = "DashMoveEnd";
	[SerializeField] float m_distance = 5.0f;
	/// <summary>
	/// The evaluated curve is clamped to 0..1 and multiplied by m_distance, so a curve ending at 1
	/// covers exactly m_distance.
	/// </summary>
	[SerializeField] AnimationCurve m_moveCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	[SerializeField] int m_moveFrames = 20;
	
	[SerializeField] string m_animationAttack = "DashAttack";
	[SerializeField] string m_animationAttackEnd = "DashAttackEnd";
	/// <summary>
	/// Seconds after the attack state is left before the attack-end animation is triggered.
	/// </summary>
	[SerializeField] float m_attackLoopDuration = 2.0f;
	
	/// <summary>
	/// Animator global speed during an antic, also applied to Move's timer so the dash slows in
	/// step; at 0.15, one second of game time advances the move by 0.15 seconds.
	/// </summary>
	[SerializeField] float m_anticSpeed = 0.15f;
	
	/// <summary>
	/// When set, a CombatManager timer with this id is added at Start, starting at the current time
	/// if m_resetInitialTimer is true and at float.MinValue otherwise; each Begin resets it.
	/// </summary>
	[SerializeField] string m_timerId = null;
	[SerializeField] bool m_resetInitialTimer = false;
	
	[SerializeField] bool m_isBlockable = true;
	[SerializeField] bool m_isInterceptable = true;
	
	private Targetable m_target;
	
	private Vector3 m_direction;
	
	private ObstacleAvoidanceType m_obstacleAvoidanceType;

	/// <summary>
	/// Time the parry window opened; null means no window opened, so OnParryWindowClose stops
	/// nothing.
	/// </summary>
	private float? m_parryTime;    
	/// <summary>
	/// Curve distance already travelled; MoveToProgress moves only the difference, and Complete
	/// resets it to 0 for the next dash.
	/// </summary>
	private float m_lastDistance;
	
	/// <summary>
	/// Targetables already swept this dash, allies included, so each is handled once; a non-empty
	/// list is reported to AIManager as a hit.
	/// </summary>
	private List<Targetable> m_hitTargets = new List<Targetable>();
	private bool m_isPlayingAntic;
	
	/// <summary>
	/// Blockability captured when the parry effect starts, so stopping it later passes the same
	/// flag.
	/// </summary>
	private bool m_wasBlockable;
	
	CombatCategory ICombatEffectContainer.Category	{ get { return CombatCategory.Ability; } }
	CombatStage ICombatEffectContainer.Stage { get { return CombatStage.Start; } }
	
	/// <summary>
	/// Looked up with GetComponent on every access, as are the other component properties below.
	/// </summary>
	private AIController Controller { get { return Actor.GetComponent<AIController>(); } }
	
	private SageController Animator { get { return Controller.Animator; } }
	
	private NavMeshAgent NavMeshAgent { get { return Actor.GetComponent<NavMeshAgent>(); } }

	private Targetable Targetable { get { return Actor.GetComponent<Targetable>(); } }
	
	protected override void Start()
	{
		base.Start();
		
		m_allyHit.Container = this;
		
		if (!string.IsNullOrEmpty(m_timerId))
		{
			CombatManager.Instance.AddTimer(m_timerId, m_resetInitialTimer ? Time.time : float.MinValue);
		}
	}
	
    public override bool Begin()
    {
		if (!base.Begin())
		{
			return false;
		}
		
		// The target is used without a null check here; Check returns false when there is none.
		m_target = Controller.Target;

		m_direction = m_target.transform.position - Actor.transform.position;
		
		// Flattening before normalising keeps the dash and the facing horizontal whatever the
		// height difference.
		m_direction.y = 0;
		
		m_direction.Normalize();
		
		Actor.transform.rotation = Quaternion.LookRotation(m_direction);
		
		// Setting the destination to the current position and stopping keeps the agent's own
		// pathing from fighting the manual Move calls.
		NavMeshAgent.SetDestination(Actor.transform.position);		
		NavMeshAgent.Stop();
		
		// Saved so Complete can put the agent's avoidance setting back.
		m_obstacleAvoidanceType = NavMeshAgent.obstacleAvoidanceType;
		NavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
		
		SageController animator = Animator;
		if (animator != null)
		{	
			animator.SendMessage("Trigger", m_animationMove);
			// These exit callbacks chain the phases: leaving the attack state schedules the end,
			// leaving the end state completes the action; Complete clears both.
			animator.SetStateExitedDelegate("Default", m_animationAttack, OnAnimationAttackExit);
			animator.SetStateExitedDelegate("Default", m_animationAttackEnd, OnAnimationAttackEndExit);
			
			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);			
			animatorEvents.OnAnimationEvent += OnAnimationEvent;	
		}
		
		if (!string.IsNullOrEmpty(m_timerId))
		{
			CombatManager.Instance.ResetTimer(m_timerId);
		}	
		
		StartCoroutine(Move());
		
		return true;
	}
	
	public override void Complete()
	{
		SageController animator = Animator;
		if (animator != null)
		{
			animator.SetStateExitedDelegate("Default", m_animationAttack, null);
			animator.SetStateExitedDelegate("Default", m_animationAttackEnd, null);	
			
			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);			
			animatorEvents.OnAnimationEvent -= OnAnimationEvent;
		}
		
		// Reports whether any targetable was swept during the dash.
		AIManager.Instance.OnCombatantMeleeAttack(m_target, Controller, m_hitTargets.Count > 0);
		
		m_hitTargets.Clear();
		
		NavMeshAgent.obstacleAvoidanceType = m_obstacleAvoidanceType;		

        // Must run before m_parryTime is cleared, because the close only stops the effect when a
        // window was opened.
        OnParryWindowClose();
        m_parryTime = null;    
		m_lastDistance = 0.0f;
		if (animator != null)
		{
			animator.SetGlobalSpeed(1.0f);
		}
		m_isPlayingAntic = false;
		m_wasBlockable = false;
        
		// Stops PlayAntic too; the animator's global speed is restored above, since PlayAntic may
		// not have restored it yet.
		StopAllCoroutines();
		
		// Cancels a pending OnAttackComplete so the attack-end trigger cannot fire after
		// completion.
		CancelInvoke();
		
		base.Complete();
	}
	
	private IEnumerator Move()
	{
		float timer = 0.0f;
		
		// delay 
		float moveStartTime = m_moveStartFrame / 30.0f;
		
		// Start delay; during an antic the timer advances at m_anticSpeed.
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
		
		bool interrupt = false;
		
		// Carries the overshoot into the move, so a 0.2 second delay that ended at 0.23 starts the
		// move 0.03 seconds in.
		timer -= moveStartTime;
		
		float moveTime = m_moveFrames / 30.0f;
		
		// move
		while (!interrupt && timer < moveTime)
		{
			// For example, 0.33 seconds into a 0.67 second move gives progress 0.5.
			float moveProgress = Mathf.Clamp01(timer / moveTime);
			if (!MoveToProgress(moveProgress))
			{
				interrupt = true;
			}
			
			float dt = Time.deltaTime;
			if (m_isPlayingAntic)
			{
				dt *= m_anticSpeed;
			}
			
			timer += dt;				
			yield return null;
		}
		
		// A finished move snaps to the end of the curve; an interrupted one stays where it
		// stopped.
		if (!interrupt)
		{	
			MoveToProgress(1.0f);	
		}
		
		OnMoveComplete();
	}
	
	private bool MoveToProgress(float a_progress) 
	{	
		bool noInterrupt = true;
		
		// With m_distance 5, a curve value of 0.5 gives 2.5; if m_lastDistance is 2.0, this step
		// moves 0.5.
		float curveValue = Mathf.Clamp01(m_moveCurve.Evaluate(a_progress)) * m_distance;
		
		float curveDelta = curveValue - m_lastDistance;
		
		if (curveDelta != 0.0f) 
        {
            NavMeshAgent navMeshAgent = NavMeshAgent;
            
			Vector3 offset = m_direction * curveDelta;
            
            NavMeshHit hitInfo;            
            // A blocked straight path on the nav mesh shortens the step to the hit distance and
            // ends the dash after this step.
            if (navMeshAgent.Raycast(navMeshAgent.transform.position + offset, out hitInfo))
            {
                curveDelta = hitInfo.distance;
                
                noInterrupt = false;                
            }
			
			Targetable hittingMe = Targetable;
			
			// warn allies
			List<Targetable> targetables = hittingMe.EnumerateWithinCast(m_direction, curveDelta, navMeshAgent.radius * 2.0f, navMeshAgent.height, TeamType.All);
			foreach (Targetable targetable in targetables)
			{
				if (m_hitTargets.Contains(targetable))
					continue;
				
				m_hitTargets.Add(targetable);
				
				if (hittingMe.IsAlly(targetable))
				{
					// Allies do not stop the dash: a stimulus built from m_allyHit with the
					// reversed direction is posted to this actor.
					Actor.PostStimulus(new StimulusHit(m_allyHit, -m_direction, false, false));
				}
				else
				{
					// A non-ally receives the combat effects and ends the dash.
					CombatEffect.Apply(this, new CombatTarget(targetable), Actor.transform);
					noInterrupt = false;
				}
			}
            
            // Recomputed because the raycast may have shortened curveDelta.
            offset = m_direction * curveDelta;
            
            navMeshAgent.Move(offset);
        }
        
        // Stores the full curve value even when the step was shortened.
        m_lastDistance = curveValue;
		
		return noInterrupt;
    }
	
	private void OnMoveComplete()
	{	
		Animator.SendMessage("Trigger", m_animationMoveEnd);
	}
	
	private void OnAttackComplete()
	{
		Animator.SendMessage("Trigger", m_animationAttackEnd);
	}
	
	private void OnAnimationAttackExit()
	{		
		// Invoke calls by name, so renaming OnAttackComplete breaks this; Complete's CancelInvoke
		// clears it.
		Invoke("OnAttackComplete", m_attackLoopDuration);
	}
	
	private void OnAnimationAttackEndExit()
	{
		Complete();
	}
	
	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		// Only events from the move and attack states are handled; all others are ignored.
		if (!a_animatorEvents.IsEventFromState(m_animationMove, a_animationEvent) &&
			!a_animatorEvents.IsEventFromState(m_animationAttack, a_animationEvent))
		{
			return;
		}
		
		switch (a_animationEvent.stringParameter)
		{
		case "parry": OnParryWindowOpen(); break;
		case "hit": OnHit(); break;
		case "antic_start": OnStartAntic(); break;
		case "antic_stop": OnStopAntic(); break;
		}				
	}
	
	// parry
    private void OnParryWindowOpen()
    {
        m_parryTime = Time.time;
		
		m_wasBlockable = CombatUtils.IsBlockable(this);
        
		CombatUtils.StartParryEffect(EffectSet, Model, m_wasBlockable);
    }
    
    private void OnParryWindowClose()
    {
        if (m_parryTime != null)
        {
			CombatUtils.StopParryEffect(EffectSet, Model, m_wasBlockable);
        }
    }
	
	private void OnHit()
	{	
		Transform transform = Actor.transform;
		
		// Applies the effects around the actor's own position rather than at the target.
		CombatEffect.Apply(this, new CombatTarget(transform.position), transform);
	}
	
	private void OnStartAntic()
	{
		m_isPlayingAntic = true;
		
		// PlayAntic holds the slowed speed until antic_stop clears the flag.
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
		
	public bool IsPolite { get { return false; } }

	// ICombatEffectContainer
	
	public Targetable Source	{ get { return Targetable; } }	
	public Model Model { get { return Controller.Model; } }
	public EffectSet EffectSet { get { return Controller.EffectSet; } }
	public IEnumerable<CombatEffect> CombatEffects { get { return ObjectUtils.GetChildren<CombatEffect>(m_effects != null ? m_effects : transform); } }
	public CombatSourceInfo CombatSourceInfo { get { return null; } }
	/// <summary>
	/// Blockable only when configured and the controller's IgnoreHits counter is zero.
	/// </summary>
	public bool IsBlockable { get { return m_isBlockable && Controller.IgnoreHits == 0; } }
	public bool IsInterceptable { get { return m_isInterceptable; } }
}
