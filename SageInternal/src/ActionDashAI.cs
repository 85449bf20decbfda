/*
 * Runs an AI dash attack: Begin faces the controller's current target, stops the NavMeshAgent,
 * triggers the dash animation and starts the Move coroutine, which pushes the agent along a fixed
 * direction according to m_moveCurve. Animation events from that state drive the rest: one hit
 * check, the parry window, an antic slow-down, effect triggers and a trail effect. Counter and
 * CounterCancel can set the countered flag and pause or unpause the animator. When the animator
 * leaves the state back to Default, Complete unsubscribes the handlers, reports the outcome to
 * AIManager, resets all per-dash state and stops the coroutines so the action can Begin again.
 */
using System.Collections;
using UnityEngine;

public class ActionDashAI : Action, IActionAICombat, IActionCondition, IActionParry, IActionTarget, ICombatEffectContainer
{
    [SerializeField]
    private float m_maximumSeparation = 2.5f;

    [SerializeField]
    private float m_maximumAngle = 45.0f;

    [SerializeField]
    private float m_anticSpeed = 0.15f;

    [SerializeField]
    private string m_animation = "Dash";

    [SerializeField]
    private float m_distance = 5.0f;

    [SerializeField]
    private AnimationCurve m_moveCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);

    /// <summary>
    /// Move converts frames at a fixed 30 per second, so the default 20 frames is about 0.67 s of
    /// movement at any frame rate.
    /// </summary>
    [SerializeField]
    private int m_moveFrames = 20;

    [SerializeField]
    private int m_moveStartFrame;

    [SerializeField]
    private bool m_isBlockable = true;

    [SerializeField]
    private bool m_isInterceptable = true;

    [SerializeField]
    private Transform m_effects;

    [SerializeField]
    private CombatSource m_combatSource;

    [SerializeField]
    private string m_trailStart;

    [SerializeField]
    private string m_trailStop;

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

    private Targetable m_target;
    private Vector3 m_direction;
    /// <summary>
    /// Holds Time.time while the parry window is open and null while it is closed; ParryTime
    /// exposes this value unchanged.
    /// </summary>
    private float? m_parryTime;
    /// <summary>
    /// Distance already covered along m_direction; MoveToProgress moves only the difference, so
    /// Complete must zero it before the next Begin.
    /// </summary>
    private float m_lastDistance;
    /// <summary>
    /// Set by the first hit event whether or not the target was in range, so later hit events in
    /// the same dash do nothing.
    /// </summary>
    private bool m_hasHit;
    private bool m_isPlayingAntic;
    private bool m_trail;
    private bool m_countered;
    /// <summary>
    /// Blockability sampled when the parry window opens, reused to stop the matching parry effect
    /// and returned as CanCounter.
    /// </summary>
    private bool m_wasBlockable;

    private bool CanHit
    {
        get
        {
            Targetable self = Targetable;
            float distance = self.Distance(m_target);
            float angle = self.Angle(m_target);
            // A hit needs no counter, a distance strictly under the scaled separation and an angle
            // strictly under m_maximumAngle, all measured when the hit event fires.
            return !m_countered && distance < m_maximumSeparation * Controller.AIScale && angle < m_maximumAngle;
        }
    }

    public override bool Begin()
    {
        if (!base.Begin())
        {
            return false;
        }

        m_target = Controller.Target;
        // The direction is flattened to the horizontal and fixed for the whole dash, so later
        // target movement does not steer it.
        m_direction = m_target.transform.position - Actor.transform.position;
        m_direction.y = 0f;
        m_direction.Normalize();

        Actor.transform.rotation = Quaternion.LookRotation(m_direction);

        // Setting the destination to the current position and stopping the agent leaves only
        // Move's NavMeshAgent.Move calls to displace it.
        NavMeshAgent.SetDestination(Actor.transform.position);
        NavMeshAgent.Stop();

        SageController animator = Animator;
        if (animator != null)
        {
            animator.SendMessage("Trigger", m_animation);
            // When the animator leaves this state back to Default, OnAnimationExit runs Complete,
            // so the animation, not Move, decides when the action ends.
            animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);

            AnimatorEvents events = AnimatorEvents.Get(animator);
            events.OnAnimationEvent += OnAnimationEvent;
        }

        StartCoroutine(Move());

        return true;
    }

    public override void Complete()
    {
        SageController animator = Animator;
        if (animator != null)
        {
            animator.SetStateExitedDelegate("Default", m_animation, null);

            AnimatorEvents events = AnimatorEvents.Get(animator);
            events.OnAnimationEvent -= OnAnimationEvent;
        }

        // A dash that was countered counts as landed too; this report must come before the flags
        // below are cleared.
        AIManager.Instance.OnCombatantMeleeAttack(m_target, Controller, m_hasHit || m_countered);

        OnParryWindowClose();

        m_lastDistance = 0f;
        m_hasHit = false;
        m_isPlayingAntic = false;
        m_countered = false;
        m_wasBlockable = false;

        if (m_trail)
            OnTrailStop();

        // Stops Move, PlayAntic and any pause coroutine, then restores the animator's global
        // speed, which an antic or pause cut short would otherwise leave changed.
        StopAllCoroutines();
        if (animator != null)
        {
            animator.SetGlobalSpeed(1f);
        }
        base.Complete();
    }

    private IEnumerator Move()
    {
        // Wait for the desired move start frame.
        float timer = 0f;
        // The antic also slows this wait, so the dash starts in step with the slowed animation.
        float moveStartTime = (float)m_moveStartFrame / 30f;
        while (timer < moveStartTime)
        {
            float dt = Time.deltaTime;
            if (m_isPlayingAntic)
                dt *= m_anticSpeed;

            timer += dt;
            yield return null;
        }

        // Offset the timer to account for frames.
        timer -= moveStartTime;

        // Begin moving the character over time.
        float moveTime = (float)m_moveFrames / 30f;
        while (timer < moveTime)
        {
            float moveProgress = Mathf.Clamp01(timer / moveTime);
            MoveToProgress(moveProgress);

            float dt = Time.deltaTime;
            if (m_isPlayingAntic)
                dt *= m_anticSpeed;

            timer += dt;
            yield return null;
        }

        // Ensures the curve's end value is applied even when the last frame's timer overshoots
        // moveTime.
        MoveToProgress(1f);
    }

    private void MoveToProgress(float a_progress)
    {
        // Curve output is clamped to 0..1 before scaling, e.g. progress 0.5 on the default curve
        // gives 0.5 × 5 = 2.5; if 2.0 was already covered, only 0.5 is moved this frame.
        float distance = Mathf.Clamp01(m_moveCurve.Evaluate(a_progress)) * m_distance;
        float distanceDelta = distance - m_lastDistance;
        if (distanceDelta != 0f)
        {
            Vector3 movement = m_direction * distanceDelta;
            NavMeshAgent.Move(movement);
        }

        m_lastDistance = distance;
    }

    private void OnAnimationExit()
    {
        Complete();
    }

    private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
    {
        // Events raised by other animator states through the same AnimatorEvents are ignored.
        if (!a_animatorEvents.IsEventFromState(m_animation, a_animationEvent))
            return;

        switch (a_animationEvent.stringParameter)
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

            case "dash":
                OnDash();
                break;

            case "attack":
                OnAttack();
                break;

            case "trail_start":
                OnTrailStart();
                break;

            case "trail_stop":
                OnTrailStop();
                break;
        }
    }

    private void OnHit()
    {
        if (!m_hasHit)
        {
            m_hasHit = true;

            if (CanHit)
            {
                CombatEffect.Apply(this, new CombatTarget(m_target), Actor.transform);
            }

            // The parry window closes at the hit event whether or not the hit landed.
            OnParryWindowClose();
        }
    }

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
            m_parryTime = null;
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

    private void OnDash()
    {
        EffectSet.Trigger("dash", Model);
    }

    private void OnAttack()
    {
        EffectSet.Trigger("attack", Model);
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

    private IEnumerator PlayAntic()
    {
        if (!m_countered)
        {
            Animator.SetGlobalSpeed(m_anticSpeed);
            // Also holds while countered, so a counter during the antic keeps the slowed speed
            // until Complete stops this coroutine and resets the speed.
            while (m_isPlayingAntic || m_countered)
                yield return null;
            Animator.SetGlobalSpeed(1f);
        }
    }

    private IEnumerator PlayPause()
    {
        // Ramps linearly from the current speed to zero over 0.1 s; starting at 0.15, speed is
        // 0.075 after 0.05 s.
        float speed = Animator.GetGlobalSpeed();

        float time = Time.time;
        while (Time.time - time < 0.1f)
        {
            float t = (Time.time - time) / 0.1f;
            Animator.SetGlobalSpeed(speed * (1f - t));
            yield return null;
        }

        Animator.SetGlobalSpeed(0f);
    }

    private IEnumerator PlayUnpause()
    {
        float time = Time.time;
        while (Time.time - time < 0.1f)
        {
            float t = (Time.time - time) / 0.1f;
            // Ramps from zero back to full speed over 0.1 s, whatever the speed was before the
            // pause.
            Animator.SetGlobalSpeed(t);
            yield return null;
        }

        Animator.SetGlobalSpeed(1f);
    }

    #region IActionCondition
    public bool Check()
    {
        // Ignore hit chance.

        // We must have a valid target.
        Targetable target = Controller.Target;
        if (target == null)
        {
            return false;
        }

        // Line of Sight.
        NavMeshHit hit;
        // NavMeshAgent.Raycast returns true when the navmesh blocks the straight line to the
        // target, which fails the condition.
        if (NavMeshAgent.Raycast(target.transform.position, out hit))
        {
            return false;
        }

        return true;
    }
    #endregion // IActionCondition

    #region IActionParry
    public float? ParryTime
    {
        get { return m_parryTime; }
    }

    public bool CanCounter
    {
        get { return m_wasBlockable; }
    }

    public void Counter(bool a_pause)
    {
        m_countered = true;

        if (a_pause)
            StartCoroutine("PlayPause");
    }

    public void CounterCancel()
    {
        StopCoroutine("PlayPause");
        StartCoroutine(PlayUnpause());
    }
    #endregion // IActionParry

    #region IActionTarget
    public Targetable Target
    {
        get { return m_target; }
    }
    #endregion // IActionTarget

    #region IActionAICombat
    public bool IsPolite
    {
        get { return true; }
    }
    #endregion // IActionAICombat

    #region ICombatEffectContainer
    CombatCategory ICombatEffectContainer.Category
    {
        get { return CombatCategory.Ability; }
    }

    CombatStage ICombatEffectContainer.Stage
    {
        get { return CombatStage.Start; }
    }

    public Targetable Source
    {
        get { return Targetable; }
    }
    #endregion // ICombatEffectContainer

    #region ISageAnimationComponent
    public Model Model
    {
        get { return Controller.Model; }
    }
    #endregion // ISageAnimationComponent

    #region ISageEffectComponent
    public EffectSet EffectSet
    {
        get { return Controller.EffectSet; }
    }
    #endregion // ISageEffectComponent

    #region ICombatEffectContainer
    public System.Collections.Generic.IEnumerable<CombatEffect> CombatEffects
    {
        // Effects are taken from the children of m_effects if set, otherwise from this component's
        // own transform.
        get { return ObjectUtils.GetChildren<CombatEffect>(m_effects != null ? m_effects : transform); }
    }

    public CombatSourceInfo CombatSourceInfo
    {
        get { return CombatUtils.GetCombatSourceInfo(Source, m_combatSource); }
    }

    public bool IsBlockable
    {
        // The dash becomes unblockable while the controller's IgnoreHits count is nonzero.
        get { return m_isBlockable && Controller.IgnoreHits == 0; }
    }

    public bool IsInterceptable
    {
        get { return m_isInterceptable; }
    }
    #endregion // ICombatEffectContainer
}
