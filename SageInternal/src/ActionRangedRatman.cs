/*
 * Runs a ranged attack for an AI actor as a chain of alternating animations. After the intro
 * animation exits, a random number of attacks is drawn and the first and second attack animations
 * alternate, each exit triggering the next, until the count runs out; then the matching end
 * animation plays and its exit completes the action. Hit and parry events from the two attack
 * states use m_firstEffects or m_secondEffects depending on which one is current, and Complete
 * unhooks the animator, reports the outcome to AIManager and resets state.
 */
using UnityEngine;

//=================================================================================================
public class ActionRangedRatman : Action, IActionAICombat, IActionTarget
{
	//-----------------------------------------------------------------------------------
	// Types:
	//-----------------------------------------------------------------------------------

	//-----------------------------------------------------------------------------------
	// Data:
	//-----------------------------------------------------------------------------------
    [SerializeField]
    private float 					m_rotationRate	= 180.0f;
    [SerializeField]
    private string					m_animation		= "Ranged";
    [SerializeField]
    private string					m_animationFirst		= "RangedFirst";
    [SerializeField]
    private string					m_animationSecond		= "RangedSecond";
    [SerializeField]
    private string					m_animationFirstEnd		= "RangedFirstEnd";
    [SerializeField]
    private string					m_animationSecondEnd	= "RangedSecondEnd";
    /// <summary>
    /// Bounds for the attack count drawn in OnAnimationExit; Unity's integer Random.Range excludes
    /// the maximum, so the defaults 3 and 5 yield 3 or 4.
    /// </summary>
    [SerializeField]
    private int						m_numberOfAttacksMinimum	= 3;
    [SerializeField]
    private int						m_numberOfAttacksMaximum	= 5;
    /// <summary>
    /// Combat effect containers applied on hits during the first and second attack animations
    /// respectively.
    /// </summary>
    [SerializeField]
    private CombatEffectContainer	m_firstEffects;
    [SerializeField]
    private CombatEffectContainer	m_secondEffects;
	[SerializeField]
	private string 					m_counterId;
	[SerializeField]
	private bool 					m_resetCounter;
    
	private Targetable 				m_target;
	/// <summary>
	/// Remaining attack animations to trigger; each trigger in StartNextAttack decrements it.
	/// </summary>
	private int						m_numberOfAttacks;
	private bool					m_isParryWindowOpen;
	/// <summary>
	/// True while the second attack animation is current; selects the effect container for hits and
	/// for the parry window.
	/// </summary>
	private bool					m_isSecond;
	private bool 					m_hasHit 				= false;

	//-----------------------------------------------------------------------------------
	// Public:
	//-----------------------------------------------------------------------------------
	public override bool Begin()
	{
		if(!base.Begin())
		{
			return false;
		}
		
		// Orient for animation
		m_target			= Controller.Target;
		Vector3 delta		= m_target.transform.position - Actor.transform.position;
		delta.y				= 0.0f;
		delta.Normalize();
		Actor.transform.rotation = Quaternion.LookRotation(delta);
		
		// Setup animator delegates for entering and leaving states
		SageController animator = Animator;
		if(animator != null)
		{
			animator.SendMessage("Trigger", m_animation);
			// Each state in the chain gets its own exit callback; both end states share the one
			// that completes the action.
			animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);
			animator.SetStateExitedDelegate("Default", m_animationFirst, OnAnimationFirstExit);
			animator.SetStateExitedDelegate("Default", m_animationSecond, OnAnimationSecondExit);
			animator.SetStateExitedDelegate("Default", m_animationFirstEnd, OnAnimationEndExit);
			animator.SetStateExitedDelegate("Default", m_animationSecondEnd, OnAnimationEndExit);
			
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
			float rate				= m_rotationRate * Time.deltaTime;
			if(rate != 0.0f)
			{
				actorTransform.rotation = Quaternion.RotateTowards(rotation, look, rate);
			}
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
			animator.SetStateExitedDelegate("Default", m_animationFirst, null);
			animator.SetStateExitedDelegate("Default", m_animationSecond, null);
			animator.SetStateExitedDelegate("Default", m_animationFirstEnd, null);
			animator.SetStateExitedDelegate("Default", m_animationSecondEnd, null);
			
			AnimatorEvents events = AnimatorEvents.Get(animator);
			events.OnAnimationEvent -= OnAnimationEvent;
		}
		
		AIManager.Instance.OnCombatantRangedAttack(m_target, Controller, m_hasHit);
		OnParryWindowClose();

		// m_numberOfAttacks is not reset here; OnAnimationExit draws a fresh count on the next
		// run.
		m_isSecond			= false;
		m_hasHit			= false;
		
		base.Complete();
	}
	
	private void OnAnimationExit()
	{
		// Trace with a count of 3: the intro exit triggers first (2 left), the first exit triggers
		// second (1 left), the second exit triggers first (0 left), and that first's exit finds
		// none left and triggers the first end animation, whose exit completes.
		m_numberOfAttacks = Random.Range(m_numberOfAttacksMinimum, m_numberOfAttacksMaximum);
		StartNextAttack(m_animationFirst, null);
	}

	private void OnAnimationFirstExit()
	{
		StartNextAttack(m_animationSecond, m_animationFirstEnd);
		// The flag is set after the call, including when an end animation was started instead of a
		// second attack.
		m_isSecond = true;
	}

	private void OnAnimationSecondExit()
	{
		StartNextAttack(m_animationFirst, m_animationSecondEnd);
		m_isSecond = false;
	}

	/// <summary>
	/// Triggers the next attack while any remain, otherwise the given end animation, otherwise
	/// completes at once; the intro path passes no end animation, so a count of zero there
	/// completes directly.
	/// </summary>
	private void StartNextAttack(string a_nextAnimation, string a_endAnimation)
	{
		if(m_numberOfAttacks > 0)
		{
			Animator.SendMessage("Trigger", a_nextAnimation);
			m_numberOfAttacks--;
		}
		else if(!string.IsNullOrEmpty(a_endAnimation))
		{
			Animator.SendMessage("Trigger", a_endAnimation);
		}
		else
		{
			Complete();
		}
	}

	private void OnAnimationEndExit()
	{
		Complete();
	}
	
	
	private void OnAnimationEvent(AnimatorEvents animatorEvents, AnimationEvent animationEvent)
	{
		// Events from the intro and end states are ignored; only the two attack states are
		// handled.
		if(!animatorEvents.IsEventFromState(m_animationFirst, animationEvent)
		&& !animatorEvents.IsEventFromState(m_animationSecond, animationEvent))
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
        case "throw":
			OnThrow();
			break;
		case "attack":
			OnAttack();
			break;
		}
	}
	
	private void OnHit()
	{
		m_hasHit = true;

		CombatEffectContainer effect = m_isSecond ? m_secondEffects : m_firstEffects;
		effect.Apply(new CombatTarget(m_target), Actor.transform);

		OnParryWindowClose();
	}
	
	private void OnParryWindowOpen()
	{
		m_isParryWindowOpen = true;
           
        // Opening and closing both choose the container by m_isSecond as it stands when each runs.
        CombatEffectContainer effect = m_isSecond ? m_secondEffects : m_firstEffects;
        EffectSet effectSet = effect.EffectSet;
        effectSet.Trigger("blockable_start", effect.Model);
	}
	
	private void OnParryWindowClose()
	{
		// Closing only acts on an open window, so the call from Complete does nothing when a hit
		// has already closed it.
		if(m_isParryWindowOpen)
		{
			m_isParryWindowOpen = false;
           
            CombatEffectContainer effect = m_isSecond ? m_secondEffects : m_firstEffects;
            EffectSet effectSet = effect.EffectSet;
            effectSet.Trigger("blockable_stop", effect.Model);
		}
	}
    
    private void OnThrow()
    {
        // Throw and attack triggers use the actor's own controller effect set, not the per-attack
        // containers.
        AIController effectContainer = Controller;

        EffectSet effectSet = effectContainer.EffectSet;
        effectSet.Trigger("throw", effectContainer.Model);
    }
    
    private void OnAttack()
    {
        AIController effectContainer = Controller;

        EffectSet effectSet = effectContainer.EffectSet;
        effectSet.Trigger("attack", effectContainer.Model);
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
	
	private Targetable Targetable
	{
		get
		{
			return Actor.GetComponent<Targetable>();
		}
	}
}
