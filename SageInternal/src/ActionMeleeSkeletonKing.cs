using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Melee lunge-and-swing action: moves at most m_distance toward the target along a curve, turns to
/// face it while playing, and applies its combat effects once on the "hit" event if the target is
/// still in range and angle.
/// </summary>
public class ActionMeleeSkeletonKing : Action, IActionAICombat, IActionTarget, ICombatEffectContainer
{
	[SerializeField]
	private float m_distance = 1.0f;		// How far to move at maximum before hitting

	[SerializeField]
	private float m_maximumSeparation = 2.5f;		// The furthest distance I can hit from

	[SerializeField]
	private float m_maximumAngle = 45.0f;		// The biggest angle I can hit relative to forward

	[SerializeField]
	private float m_rotationRate = 90.0f;		// The number of degrees per second by which we rotate as we're playing

	[SerializeField]
	private Transform m_effects;		// Where the effects are located for this action (default is on me)

	[SerializeField]
	private AnimationCurve m_moveCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);		// Movement is an animation curve

	[SerializeField]
	private int m_moveFrames = 12;		// The number of frames over which to move

	[SerializeField]
	private int m_moveStartFrame = 0;		// The frame at which we being movement

	[SerializeField]
	private float m_anticSpeed = 0.15f;		// The animation speed to use while Kara is preparing to hit me

	[SerializeField]
	private string m_counterId;		// The name of the counter to increase each time we perform this (null for none)

	[SerializeField]
	private bool m_resetCounter;		// Whether or not we should reset said counter at the start of the action versus just add a count

	[SerializeField]
	private string m_trailStart;		// Effect to use when the weapon starts using a trail

	[SerializeField]
	private string m_trailStop;		// Effect to use when the weapon stops using a trail

	[SerializeField]
	private string m_timerId;		// What timer to use for the haltable delay between attacks (null for none)

	[SerializeField]
	private bool m_resetInitialTimer;		// Whether or not we should start off the timer from the beginning

	[SerializeField]
	private string m_animation = "Melee";		// What animation to play

	private Targetable m_target;
	private float m_distanceToTravel;
	private float m_lastDistance;
	private float m_moving;
	private float? m_parryTime;
	private bool m_hasHit;
	private bool m_isPlayingAntic;
	private bool m_trail;

	CombatCategory ICombatEffectContainer.Category
	{
		get { return CombatCategory.LightMelee; }
	}

	CombatStage ICombatEffectContainer.Stage
	{
		get { return CombatStage.Start; }
	}

	private AIController Controller
	{
		get { return Actor.GetComponent<AIController>(); }
	}

	private SageController Animator
	{
		get { return Controller.Animator; }
	}

	private NavMeshAgent NavMeshAgent
	{
		get { return Actor.GetComponent<NavMeshAgent>(); }
	}

	private Targetable Targetable
	{
		get { return Actor.GetComponent<Targetable>(); }
	}

	private bool CanHit
	{
		get
		{
			// Separation scales with the AI's size, so a scale of 2 with the default 2.5 reach
			// hits from under 5 units; the angle limit does not scale.
			return Targetable.Distance(m_target) < m_maximumSeparation * Controller.AIScale &&
				Targetable.Angle(m_target) < m_maximumAngle;
		}
	}

	protected override void Start()
	{
		base.Start();

		if(!string.IsNullOrEmpty(m_timerId))
		{
			// Using float.MinValue makes the first delay look long finished, so the first attack
			// is not held back; Time.time makes it wait a full delay from spawn.
			CombatManager.Instance.AddTimer(m_timerId, m_resetInitialTimer ? Time.time : float.MinValue);
		}
	}

	public override bool Begin()
	{
		if(!base.Begin())
		{
			return false;
		}

		m_target = Controller.Target;

		// Determine how far we can move
		Vector3 delta = m_target.transform.position - Actor.transform.position;
		delta.y = 0.0f;
		float distance = delta.magnitude;
		delta.Normalize();

		// Rotate toward the target
		Actor.transform.rotation = Quaternion.LookRotation(delta);

		// Never travel past the target: with the default 1.0 reach and a target 0.4 away, only 0.4
		// is covered.
		m_distanceToTravel = Mathf.Min(distance, m_distance);
		// Frames are counted at a fixed 30 per second, so start frame 6 begins moving 0.2 seconds
		// after Begin.
		m_moving = Time.time + m_moveStartFrame / 30.0f;
		
		// Play animation
		SageController animator = Animator;
		
		if(animator != null)
		{
			animator.SendMessage("Trigger", m_animation);
			// Leaving the swing state calls Complete, which is the normal way this action ends.
			animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);
			animator.SetFloat("AttackSpeed", Controller.CalculateAttackSpeed());

			// Watch animation events
			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
			animatorEvents.OnAnimationEvent += OnAnimationEvent;
		}

		if(!string.IsNullOrEmpty(m_counterId))
		{
			if(m_resetCounter)
			{
				CombatManager.Instance.ResetCounter(m_counterId);
			}
			else
			{
				CombatManager.Instance.AddCounter(m_counterId);
			}
		}

		if(!string.IsNullOrEmpty(m_timerId))
		{
			// Restarting the timer here means the delay between attacks is measured from the start
			// of each swing.
			CombatManager.Instance.ResetTimer(m_timerId);
		}

		return true;
	}

	public override bool Process()
	{
		if(!base.Process())
		{
			return false;
		}

		// Rotate toward the target
		Transform actorTransform = Actor.transform;
		Vector3 delta = m_target.transform.position - actorTransform.position;
		delta.y = 0.0f;
		delta.Normalize();

		// Normalize leaves a zero vector when the target is straight above or below, and
		// LookRotation of zero is not used.
		if(delta.sqrMagnitude > 0.0f)
		{
			Quaternion toRotation = Quaternion.LookRotation(delta);
			Quaternion fromRotation = actorTransform.rotation;
			float rate = m_rotationRate * Time.deltaTime;
 
			if(rate != 0.0f)
			{
				actorTransform.rotation = Quaternion.RotateTowards(fromRotation, toRotation, rate);
			}
		}

		// Move toward the target
		float moveSeconds = m_moveFrames / 30.0f;
		// Progress is 0 until the move start time and reaches 1 after m_moveFrames/30 seconds,
		// e.g. 12 frames give 0.4 seconds.
		float moveProgress = Mathf.Clamp01((Time.time - m_moving) / moveSeconds);
		MoveToProgress(moveProgress);
		
		// Update AttackSpeed in case they buffed themselves while we're standing here charging it up
		SageController animator = Animator;
		if(animator != null)
		{
			animator.SetFloat("AttackSpeed", Controller.CalculateAttackSpeed());
		}

		return true;
	}

	public override void Complete()
	{
		// Let go of animations
		SageController animator = Animator;

		if(animator != null)
		{
			// Detach the exit delegate and event handler first so a late animation callback can't
			// call into this action after it has completed.
			animator.SetStateExitedDelegate("Default", m_animation, null);
			// Undo any antic slowdown that was still running when the action ended.
			animator.SetGlobalSpeed(1.0f);

			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
			animatorEvents.OnAnimationEvent -= OnAnimationEvent;
		}

		// Notify the manager that I attempted a hit on Kara
		AIManager.Instance.OnCombatantMeleeAttack(m_target, Controller, m_hasHit);

		// Close the parry window if it's still open
		OnParryWindowClose();
		m_parryTime = null;
		m_lastDistance = 0.0f;
		m_hasHit = false;
		m_isPlayingAntic = false;

		if(m_trail)
		{
			OnTrailStop();
		}

		// Stops the antic coroutine, whose speed reset is done by hand above.
		StopAllCoroutines();
		CancelInvoke();

		base.Complete();
	}

	private void MoveToProgress(float a_progress)
	{
		// The curve value is clamped so an overshooting curve can't carry the actor past
		// m_distanceToTravel.
		float ratio = Mathf.Clamp01(m_moveCurve.Evaluate(a_progress));
		float distance = ratio * m_distanceToTravel;
		// Only the step since the last frame is moved, because NavMeshAgent.Move is relative.
		float delta = distance - m_lastDistance;

		if(delta != 0.0f)
		{
			// Move toward the target
			Vector3 delta3 = m_target.transform.position - Actor.transform.position;
			delta3.y = 0.0f;
			delta3.Normalize();

			Vector3 move = delta3 * delta;
			NavMeshAgent.Move(move);
		}

		m_lastDistance = distance;
	}

	// Callback when we're done swinging
	private void OnAnimationExit()
	{
		Complete();
	}

	// Callback when an animation is performed
	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		// Events from other states on the same animator are ignored so a shared animator doesn't
		// trigger this swing.
		if(!a_animatorEvents.IsEventFromState(m_animation, a_animationEvent))
		{
			return;
		}

		switch(a_animationEvent.stringParameter)
		{
			case "hit": OnHit(); break;
			case "parry": OnParryWindowOpen(); break;
			case "antic_start": OnStartAntic(); break;
			case "antic_stop": OnStopAntic(); break;
			case "attack": OnAttack(); break;
			case "trail_start": OnTrailStart(); break;
			case "trail_stop": OnTrailStop(); break;
		}
	}

	private void OnHit()
	{
		// Only the first "hit" event in a swing counts; later ones are ignored.
		if(!m_hasHit)
		{
			m_hasHit = true;

			if(CanHit)
			{
				CombatEffect.Apply(this, new CombatTarget(m_target), Actor.transform);
			}

			// Once the blow lands or misses, the parry window ends.
			OnParryWindowClose();
		}
	}

	private void OnParryWindowOpen()
	{
		m_parryTime = Time.time;
		CombatUtils.StartParryEffect(EffectSet, Model, false);
	}

	private void OnParryWindowClose()
	{
		if(m_parryTime.HasValue)
		{
			CombatUtils.StopParryEffect(EffectSet, Model, false);
		}
	}

	private void OnAttack()
	{
		EffectSet.Trigger("attack", Model);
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

	private System.Collections.IEnumerator PlayAntic()
	{
		// Slows the whole animator, not just this state, until "antic_stop" arrives or Complete
		// resets it.
		Animator.SetGlobalSpeed(m_anticSpeed);

		while(m_isPlayingAntic)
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

	public Targetable Target
	{
		get { return m_target; }
	}

	public bool IsPolite
	{
		get { return true; }
	}

	public Targetable Source
	{
		get { return Targetable; }
	}

	public Model Model
	{
		get { return Controller.Model; }
	}

	public EffectSet EffectSet
	{
		get { return Controller.EffectSet; }
	}

	public IEnumerable<CombatEffect> CombatEffects
	{
		get { return ObjectUtils.GetChildren<CombatEffect>(m_effects != null ? m_effects : transform); }
	}

	public CombatSourceInfo CombatSourceInfo
	{
		get
		{
			return CombatUtils.GetCombatSourceInfo(Source, CombatSource.Secondary);
		}
	}

	public bool IsBlockable
	{
		get { return false; }
	}

	public bool IsInterceptable
	{
		get { return false; }
	}
}
