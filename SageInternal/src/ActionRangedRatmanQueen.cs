/*
 * Runs a ranged attack in which the actor turns toward its controller's target, plays a wind-up
 * animation and, when that state exits, applies its child combat effects at the target. Animator
 * state-exit delegates and animation events drive the stages. Events during the wind-up open a
 * parry window and slow the animator, and the wind-up's exit starts a looping phase. If the
 * engaged projectile hits the target, it is attached and a hit loop runs for as long as the target
 * runs ActionRangedRatmanQueenReaction. Any other hit by this actor, or the projectile
 * disengaging, triggers the end animation, whose exit calls Complete to undo the subscriptions and
 * reset the flags.
 */
using UnityEngine;
using System.Collections;

public class ActionRangedRatmanQueen : Action, IActionAICombat, IActionCondition, IActionTarget, IActionTransition, ICombatEffectContainer, ICombatProxyObserver
{
	#region Fields

	[SerializeField]
	private CombatSource m_combatSource;
	[SerializeField]
	private Transform m_effects = null;
	[SerializeField]
	private float m_rotationRate = 180f;
	[SerializeField]
	private float m_cooldown;
	[SerializeField]
	private float m_anticSpeed = .15f;
	[SerializeField]
	private string m_animation = "Queen";
	[SerializeField]
	private string m_animationEnd = "QueenEnd";
	[SerializeField]
	private string m_animationHit = "QueenHit";

	private Targetable m_target;
	private CombatProxyProjectile m_projectile;
	private float m_nextAvailableTime;
	/// <summary>
	/// Set when the wind-up state exits; while it is set the actor stops turning and OnHit reacts
	/// to hits.
	/// </summary>
	private bool m_isLooping;
	/// <summary>
	/// Set when the hit animation state exits; from then on Process waits for the target's reaction
	/// to end, and CanTransition reports true.
	/// </summary>
	private bool m_isHitLooping;
	private bool m_isParryWindowOpen;
	private bool m_isPlayingAntic;

	#endregion

	#region Overrides to Action

	public override bool Begin()
	{
		if (!base.Begin())
		{
			return false;
		}
		// The cooldown starts at Begin, not at the end: with m_cooldown 4 and a CooldownMultiplier
		// of 0.5, Check fails for 2 seconds after this line.
		m_nextAvailableTime = Time.time + this.Cooldown;

		AIController controller = this.Controller;
		// Removed again in Complete so later hits on the controller don't reach a finished action.
		controller.OnHit += OnHit;
		m_target = controller.Target;

		// snap to rotation
		Vector3 direction = m_target.transform.position - this.Actor.transform.position;
		// Flattening keeps the actor upright, so only the heading toward the target is used.
		direction.y = 0.0f;
		direction.Normalize();
		this.Actor.transform.rotation = Quaternion.LookRotation(direction);

		SageController animator = this.Animator;
		if (animator != null)
		{
			animator.SendMessage("Trigger", m_animation);
			// Each stage's exit calls its own handler: the wind-up exit fires the effect, the end
			// exit completes, and the hit exit starts the hit loop.
			animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);
			animator.SetStateExitedDelegate("Default", m_animationEnd, OnAnimationEndExit);
			animator.SetStateExitedDelegate("Default", m_animationHit, OnAnimationHitExit);
			animator.SetFloat("AttackSpeed", this.Controller.CalculateAttackSpeed());

			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
			animatorEvents.OnAnimationEvent += OnAnimationEvent;
		}
		return true;
	}

	public override bool Process()
	{
		if (!base.Process())
		{
			return false;
		}

		// The actor tracks the target only during the wind-up; once looping starts, the heading is
		// held.
		if (!m_isLooping)
		{
			Transform transform = this.Actor.transform;
			Vector3 direction = m_target.transform.position - transform.position;
			direction.y = 0.0f;
			direction.Normalize();

			// Normalizing a zero vector yields zero, so this skips the turn when the target is
			// directly above or on the actor. At 180 degrees per second and a 0.02 second frame,
			// each step is 3.6 degrees.
			if (direction.sqrMagnitude > 0f)
			{
				Quaternion desiredRotation = Quaternion.LookRotation(direction);
				Quaternion currentRotation = transform.rotation;
				float rotationStep = m_rotationRate * Time.deltaTime;
				if (rotationStep != 0f)
				{
					transform.rotation = Quaternion.RotateTowards(currentRotation, desiredRotation, rotationStep);
				}
			}
		}

		this.Animator.SetFloat("AttackSpeed", this.Controller.CalculateAttackSpeed());

		// During the hit loop the action ends as soon as the target no longer runs its reaction,
		// for example after the reaction's stop animation completes.
		if (m_isHitLooping)
		{
			var actor = m_target.GetComponent<Actor>();
			if (actor != null)
			{
				ActionRangedRatmanQueenReaction reaction = actor.GetRunningAction<ActionRangedRatmanQueenReaction>();
				if (reaction == null)
				{
					this.Complete();
				}
			}
		}

		return true;
	}

	public override void Complete()
	{
		SageController animator = this.Animator;
		if (animator != null)
		{
			animator.SetStateExitedDelegate("Default", m_animation, null);
			animator.SetStateExitedDelegate("Default", m_animationEnd, null);
			animator.SetStateExitedDelegate("Default", m_animationHit, null);
			animator.SetGlobalSpeed(1f);

			AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
			animatorEvents.OnAnimationEvent -= OnAnimationEvent;
		}

		AIController controller = this.Controller;
		controller.OnHit -= OnHit;

		// Permanent was set by OnHit when the projectile was attached to the target; it is cleared
		// before Expire is called.
		if (m_projectile != null)
		{
			m_projectile.Permanent = false;
			m_projectile.Expire();
		}

		// When interrupted by something other than another AI combat action, the target's reaction
		// is stopped too, so its pull does not continue after this attack has ended.
		if (this.Interrupted && !(Action.EvaluatingAction is IActionAICombat) && m_target != null)
		{
			Actor actor = m_target.GetComponent<Actor>();
			if (actor != null)
			{
				ActionRangedRatmanQueenReaction reaction = actor.GetRunningAction<ActionRangedRatmanQueenReaction>();
				if (reaction != null)
				{
					reaction.Stop();
				}
			}
			m_target = null;
		}

		// Runs whether or not the parry event fired; OnParryWindowClose emits blockable_stop only
		// if the window is still open.
		this.OnParryWindowClose();

		m_isLooping = false;
		m_isHitLooping = false;
		m_isPlayingAntic = false;
		m_target = null;

		// Stops PlayAntic if antic_stop never arrived; the global speed was already reset to 1
		// above.
		this.StopAllCoroutines();

		base.Complete();
	}

	public bool Check()
	{
		if (this.IsCoolingDown)
		{
			return false;
		}
		return true;
	}

	#endregion

	#region IActionAICombat

	public Targetable Target
	{
		get { return m_target; }
	}

	public bool IsPolite
	{
		get { return false; }
	}

	public void OnProxyEngaged(CombatProxy a_proxy)
	{
		m_projectile = a_proxy as CombatProxyProjectile;
	}

	/// <summary>
	/// Losing the projectile while running ends the attack through the end animation.
	/// </summary>
	public void OnProxyDisengaged(CombatProxy a_proxy)
	{
		m_projectile = null;
		if (this.IsRunning)
		{
			this.Animator.SendMessage("Trigger", m_animationEnd);
		}
	}

	/// <summary>
	/// Reports true only after the hit animation state has exited.
	/// </summary>
	public bool CanTransition
	{
		get { return m_isHitLooping; }
	}

	public bool HasReachedPointOfNoReturn
	{
		get { return true; }
	}

	#endregion

	#region ICombatEffectContainer

	CombatCategory ICombatEffectContainer.Category
	{
		get { return CombatCategory.Ranged; }
	}

	CombatStage ICombatEffectContainer.Stage
	{
		get { return CombatStage.Start; }
	}

	private void OnHit(ICombatEffectContainer a_container, Targetable a_target, bool a_blocked, bool a_blockBreaker)
	{
		// Only hits whose container source is this actor's Targetable count, and only after the
		// wind-up. A hit on the original target by the engaged projectile's effect pins the
		// projectile to the target's "hit" node and plays the hit animation; any other such hit
		// ends the attack.
		if (m_isLooping && a_container.Source == this.Targetable)
		{
			if (m_projectile != null && m_projectile.Effect == a_container && a_target == m_target)
			{
				m_projectile.Permanent = true;
				m_projectile.Attach(a_target.transform, "hit");
				this.Animator.SendMessage("Trigger", m_animationHit);
			}
			else
			{
				this.Animator.SendMessage("Trigger", m_animationEnd);
			}
		}
	}

	public Targetable Source
	{
		get { return this.Targetable; }
	}

	public Model Model
	{
		get { return this.Controller.Model; }
	}

	public EffectSet EffectSet
	{
		get { return this.Controller.EffectSet; }
	}

	#endregion

	#region ICombatAISource

	public System.Collections.Generic.IEnumerable<CombatEffect> CombatEffects
	{
		get { return ObjectUtils.GetChildren<CombatEffect>(m_effects != null ? m_effects : this.transform); }
	}

	public CombatSourceInfo CombatSourceInfo
	{
		get { return CombatUtils.GetCombatSourceInfo(this.Source, m_combatSource); }
	}

	public bool IsBlockable
	{
		get { return false; }
	}

	public bool IsInterceptable
	{
		get { return false; }
	}

	#endregion

	#region Private

	private AIController Controller
	{
		get { return this.Actor.GetComponent<AIController>(); }
	}

	private SageController Animator
	{
		get { return this.Controller.Animator; }
	}

	private UnityEngine.NavMeshAgent NavMeshAgent
	{
		get { return this.Actor.GetComponent<UnityEngine.NavMeshAgent>(); }
	}

	private Targetable Targetable
	{
		get { return this.Actor.GetComponent<Targetable>(); }
	}

	private bool IsCoolingDown
	{
		get { return m_nextAvailableTime > Time.time; }
	}

	private float Cooldown
	{
		get { return m_cooldown * (float)this.Controller.CooldownMultiplier; }
	}

	/// <summary>
	/// Closes the parry window here in case it is still open, so the window lasts from the "parry"
	/// event until the wind-up exits.
	/// </summary>
	private void OnAnimationExit()
	{
		CombatEffect.Apply(this, new CombatTarget(m_target), this.Actor.transform);
		this.OnParryWindowClose();
		m_isLooping = true;
	}

	private void OnAnimationEndExit()
	{
		this.Complete();
	}

	private void OnAnimationHitExit()
	{
		m_isHitLooping = true;
	}

	private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
	{
		// Events from other states, including the end and hit animations, are ignored.
		if (!a_animatorEvents.IsEventFromState(m_animation, a_animationEvent))
		{
			return;
		}

		switch(a_animationEvent.stringParameter)
		{
			case "parry":
			{
				this.OnParryWindowOpen();
				break;
			}
			case "antic_start":
			{
				this.OnStartAntic();
				break;
			}
			case "antic_stop":
			{
				this.OnStopAntic();
				break;
			}
		}
	}

	private void OnParryWindowOpen()
	{
		m_isParryWindowOpen = true;
		this.EffectSet.Trigger("blockable_start", this.Model);
	}

	/// <summary>
	/// The flag keeps blockable_stop from being sent twice or without a matching blockable_start.
	/// </summary>
	private void OnParryWindowClose()
	{
		if (m_isParryWindowOpen)
		{
			m_isParryWindowOpen = false;
			this.EffectSet.Trigger("blockable_stop", this.Model);
		}
	}

	private void OnStartAntic()
	{
		m_isPlayingAntic = true;
		this.StartCoroutine(this.PlayAntic());
	}

	private void OnStopAntic()
	{
		m_isPlayingAntic = false;
	}

	/// <summary>
	/// Slows the whole animator to m_anticSpeed (0.15 by default), checks each frame until
	/// antic_stop clears the flag, then restores normal speed.
	/// </summary>
	private IEnumerator PlayAntic()
	{
		this.Animator.SetGlobalSpeed(m_anticSpeed);
		while (m_isPlayingAntic)
		{
			yield return null;
		}
		this.Animator.SetGlobalSpeed(1f);
	}

	#endregion
}
