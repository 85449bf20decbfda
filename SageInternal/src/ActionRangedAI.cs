/*
 * Runs a single ranged attack for an AI actor. Begin starts a cooldown, snaps the actor to face
 * its controller's target, triggers the attack animation, subscribes to state-exit and animation
 * events, and adds to or resets a named combat counter. Process keeps turning toward the target
 * and refreshes attack speed, while animation events apply combat effects, open and close the
 * parry window, slow the animator during the antic and fire effect triggers. Completion comes from
 * the animation exit, optionally after a delayed loop-end animation, and Complete unhooks
 * everything, reports to AIManager whether a hit landed and resets per-attack state.
 */
using System.Collections.Generic;
using UnityEngine;

//=================================================================================================
public class ActionRangedAI : Action, IActionAICombat, IActionCondition, IActionTarget, ICombatEffectContainer
{
	//-----------------------------------------------------------------------------------
	// Types:
	//-----------------------------------------------------------------------------------

	//-----------------------------------------------------------------------------------
	// Data:
	//-----------------------------------------------------------------------------------
    [SerializeField]
    private float			m_rotationRate			= 180.0f;
	/// <summary>
	/// Base cooldown in seconds, scaled by the controller's CooldownMultiplier; Check allows the
	/// attack again once that time has passed since Begin.
	/// </summary>
	[SerializeField]
	private float			m_cooldown;
    [SerializeField]
    private string			m_animation				= "Ranged";
    [SerializeField]
    private string			m_animationLoopEnd		= string.Empty;
    /// <summary>
    /// Seconds to wait after the main animation exits before triggering m_animationLoopEnd; unused
    /// when no loop-end animation is named.
    /// </summary>
    [SerializeField]
    private float			m_animationLoopDuration	= 0.0f;
	/// <summary>
	/// Global animator speed applied from antic_start until antic_stop.
	/// </summary>
	[SerializeField]
	private float			m_anticSpeed			= 0.15f;
	/// <summary>
	/// Named counter touched in Begin: incremented, or reset when m_resetCounter is set; an empty
	/// id skips it.
	/// </summary>
	[SerializeField]
	private string 			m_counterId;
	[SerializeField]
	private bool 			m_resetCounter;

    [SerializeField]
    private CombatSource	m_combatSource;
    [SerializeField]
    private Transform		m_effects;
    [SerializeField]
    private bool			m_isBlockable;
    [SerializeField]
    private bool			m_isInterceptable;

	private Targetable		m_target;
	/// <summary>
	/// Time.time after which Check allows the attack again.
	/// </summary>
	private float			m_nextAvailableTime;
	private bool			m_isParryWindowOpen;
	/// <summary>
	/// Set by the hit event, reported to AIManager in Complete, then cleared for the next attack.
	/// </summary>
	private bool 			m_hasHit 				= false;
	private bool			m_isPlayingAntic;

	private float Cooldown
	{
		get
		{
			// Example: an m_cooldown of 4 with a multiplier of 0.5 gives 2 seconds.
			return m_cooldown * Controller.CooldownMultiplier;
		}
	}

    //-----------------------------------------------------------------------------------
    // CombatEffectContainer:
    //-----------------------------------------------------------------------------------
    CombatCategory ICombatEffectContainer.Category
    {
    	get
    	{
    		return CombatCategory.Ranged;
    	}
    }

    CombatStage ICombatEffectContainer.Stage
    {
    	get
    	{
    		return CombatStage.Start;
    	}
    }

	//-----------------------------------------------------------------------------------
	// Public:
	//-----------------------------------------------------------------------------------
	public override bool Begin()
	{
		if(!base.Begin())
		{
			return false;
		}

		// The cooldown starts when the attack begins, not when it ends.
		m_nextAvailableTime	= Time.time + Cooldown;

		// Orient for animation
		m_target			= Controller.Target;
		Vector3 delta		= m_target.transform.position - Actor.transform.position;
		// Facing is flattened to the horizontal plane so the actor only yaws toward the target.
		delta.y				= 0.0f;
		delta.Normalize();
		Actor.transform.rotation = Quaternion.LookRotation(delta);

		// Setup animator delegates for entering and leaving states
		SageController animator = Animator;
		if(animator != null)
		{
			animator.SendMessage("Trigger", m_animation);
			animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);
            // When a loop-end animation is set, completion waits for that state to exit instead of
            // the main animation's.
            if(!string.IsNullOrEmpty(m_animationLoopEnd))
            {
                animator.SetStateExitedDelegate("Default", m_animationLoopEnd, OnAnimationLoopEndExit);
            }
			animator.SetFloat("AttackSpeed", Controller.CalculateAttackSpeed());

			AnimatorEvents events = AnimatorEvents.Get(animator);
			events.OnAnimationEvent += OnAnimationEvent;
		}

		if(!string.IsNullOrEmpty(m_counterId))
		{
			if(!m_resetCounter)
			{
				CombatManager.Instance.AddCounter(m_counterId);
			}
			else
			{
				CombatManager.Instance.ResetCounter(m_counterId);
			}
		}

		return true;
	}

	public override bool Process()
	{
		if(!base.Process())
		{
			return false;
		}

		// Turn to face the target
		Transform actorTransform	= Actor.transform;
		Vector3 translation			= m_target.transform.position - actorTransform.position;
		translation.y		= 0.0f;
		translation.Normalize();

		if(translation.sqrMagnitude > 0.0f)
		{
			Quaternion look			= Quaternion.LookRotation(translation);
			Quaternion rotation		= actorTransform.rotation;
			// Turn rate is in degrees per second; at the default 180 and 60 frames per second each
			// frame turns at most 3 degrees.
			float rate				= m_rotationRate * Time.deltaTime;
			if(rate != 0.0f)
			{
				actorTransform.rotation = Quaternion.RotateTowards(rotation, look, rate);
			}
		}

		// Adjust the animation speed with external values
		SageController animator = Animator;
		if(animator != null)
		{
			animator.SetFloat("AttackSpeed", Controller.CalculateAttackSpeed());
		}

		return true;
	}

	public override void Complete()
	{
		// Disconnect the delegates we had setup
		SageController animator = Animator;
		if(animator != null)
		{
			animator.SetStateExitedDelegate("Default", m_animation, null);
            if(!string.IsNullOrEmpty(m_animationLoopEnd))
            {
                animator.SetStateExitedDelegate("Default", m_animationLoopEnd, null);
			}
			// Speed is restored here because StopAllCoroutines below halts PlayAntic before it can
			// reset the speed itself.
			animator.SetGlobalSpeed(1.0f);

			AnimatorEvents events = AnimatorEvents.Get(animator);
			events.OnAnimationEvent -= OnAnimationEvent;
		}
	
		// Reports the outcome before m_target and m_hasHit are cleared.
		AIManager.Instance.OnCombatantRangedAttack(m_target, Controller, m_hasHit);
		OnParryWindowClose();

		m_hasHit			= false;
		m_isPlayingAntic	= false;

		m_target			= null;

		StopAllCoroutines();
		// Cancels a pending AnimationLoopEnd invoke so it cannot trigger after the action has
		// ended.
		CancelInvoke();
		base.Complete();
	}

    private void AnimationLoopEnd()
    {
        Animator.SendMessage("Trigger", m_animationLoopEnd);
    }


	private void OnAnimationExit()
	{
        if(string.IsNullOrEmpty(m_animationLoopEnd))
        {
		    Complete();
        }
        else
        {
            // Invoke looks the method up by name, so AnimationLoopEnd must keep that exact name
            // for the delay to fire.
            Invoke("AnimationLoopEnd", m_animationLoopDuration);
        }
	}

    private void OnAnimationLoopEndExit()
    {
        Complete();
    }

	private void OnAnimationEvent(AnimatorEvents animatorEvents, AnimationEvent animationEvent)
	{
		// Only events raised by the main attack state are handled.
		if(!animatorEvents.IsEventFromState(m_animation, animationEvent))
		{
			return;
		}
		
		switch(animationEvent.stringParameter)
		{
		case "hit":
			OnHit();
			break;
		case "parry":
			OnParryWindowOpen();
			break;
		case "antic_start":
			OnStartAntic();
			break;
		case "antic_stop":
			OnStopAntic();
			break;
        case "throw":
			OnThrow();
			break;
		case "attack":
			OnAttack();
			break;
		case "ranged_attack":
			OnRangedAttack();
			break;
		}
	}
	
	
	private void OnHit()
	{
		m_hasHit = true;

		CombatEffect.Apply(this, new CombatTarget(m_target), Actor.transform);

		// A landed hit ends the parry window.
		OnParryWindowClose();
	}

	private void OnParryWindowOpen()
	{
		m_isParryWindowOpen = true;

		EffectSet.Trigger("blockable_start", Model);
	}
	
	private void OnParryWindowClose()
	{
		// The flag makes closing idempotent, so blockable_stop fires once even though both OnHit
		// and Complete close the window.
		if(m_isParryWindowOpen)
		{
			m_isParryWindowOpen = false;

			EffectSet.Trigger("blockable_stop", Model);
		}
	}
    
    private void OnThrow()
    {
		EffectSet.Trigger("throw", Model);
    }

	private void OnAttack()
	{
		EffectSet.Trigger("attack", Model);
	}

	private void OnRangedAttack()
	{
		EffectSet.Trigger("ranged_attack", Model);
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
	
	System.Collections.IEnumerator PlayAntic()
	{
		Animator.SetGlobalSpeed(m_anticSpeed);
		
		// Polls once per frame until antic_stop clears the flag or Complete stops the coroutine.
		while(m_isPlayingAntic)
		{
			yield return null;
		}
	
		Animator.SetGlobalSpeed(1.0f);
	}

	public bool Check()
	{
		// Can we schedule it?
		if(IsCoolingDown)
		{
			return false;
		}
		
		return true;
	}
	
	public Targetable Target
	{
		get
		{
			return m_target;
		}
	}
	
    public bool IsPolite
    {
    	get
    	{
    		return true;
    	}
    }
    
    public Targetable Source
    {
    	get
    	{
    		return Targetable;
    	}
    }
    
    public Model Model
    {
    	get
    	{
    		return Controller.Model;
    	}
    }
    
    public EffectSet EffectSet
    {
    	get
    	{
    		return Controller.EffectSet;
    	}
    }

    public IEnumerable<CombatEffect> CombatEffects
    {
    	get
    	{
    		return ObjectUtils.GetChildren<CombatEffect>(m_effects != null ? m_effects.transform : transform);
    	}
    }

    public CombatSourceInfo CombatSourceInfo
    {
    	get
    	{
    		return CombatUtils.GetCombatSourceInfo(Source, m_combatSource);
    	}
    }

    public bool IsBlockable
    {
    	get
    	{
    		return m_isBlockable;
    	}
    }

    public bool IsInterceptable
    {
    	get
    	{
    		return m_isInterceptable;
    	}
    }

	//-----------------------------------------------------------------------------------
	// Private:
	//-----------------------------------------------------------------------------------
	private bool IsCoolingDown
	{
		get { return m_nextAvailableTime > Time.time; }
    }
    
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

	private Targetable Targetable
	{
		get
		{
			return Actor.GetComponent<Targetable>();
		}
	}
}
