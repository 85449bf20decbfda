/*
 * Runs a charging dash that damages everything it passes through: Begin faces the target (or keeps
 * facing forward when too close), stops the NavMeshAgent, disables its obstacle avoidance and
 * starts Move, which advances the agent along m_moveCurve. Each movement step sweeps for targets
 * and applies the combat effects to each one once per dash; when the navmesh blocks the step, it
 * posts a light or heavy environment hit stimulus to the actor and shortens the step. Animation
 * events only open the parry window and control the antic slow-down. Leaving the animation state
 * triggers Complete, which reports the result, restores the agent's avoidance setting and resets
 * per-dash state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActionDashMinotaur : Action, IActionAICombat, IActionCondition, IActionParry, IActionTarget, ICombatEffectContainer
{
    [SerializeField]
    private float m_anticSpeed = 0.15f;

    [SerializeField]
    private string m_animation = "Dash";

    [SerializeField]
    private float m_distance = 5.0f;

    [SerializeField]
    private AnimationCurve m_moveCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);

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
    private CombatEffectHit m_environmentHitLight;

    [SerializeField]
    private CombatEffectHit m_environmentHitHeavy;

    [SerializeField]
    private string m_timerId;

    [SerializeField]
    private bool m_resetInitialTimer;

    protected override void Start()
    {
        base.Start();

        m_environmentHitLight.Container = this;
        m_environmentHitHeavy.Container = this;

        if (!string.IsNullOrEmpty(m_timerId))
        {
            // The initial value is the current time when m_resetInitialTimer is set, otherwise
            // float.MinValue.
            CombatManager.Instance.AddTimer(m_timerId, m_resetInitialTimer ? Time.time : float.MinValue);
        }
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

    private Targetable m_target;
    private Vector3 m_direction;
    /// <summary>
    /// The agent's own avoidance type, saved in Begin and restored in Complete.
    /// </summary>
    private ObstacleAvoidanceType m_obstacleAvoidanceType;
    private float? m_parryTime;
    private float m_lastDistance;
    private bool m_isPlayingAntic;
    /// <summary>
    /// Targets already struck this dash; keeps each target to one effect application and its count
    /// decides whether the dash is reported as landed.
    /// </summary>
    private List<Targetable> m_hitTargets = new List<Targetable>();

    public override bool Begin()
    {
        if (!base.Begin())
        {
            return false;
        }

        m_target = Controller.Target;
        m_direction = m_target.transform.position - Actor.transform.position;
        m_direction.y = 0f;
        m_direction.Normalize();

        // Vector3.Normalize returns a zero vector for a near-zero input, so a target at the
        // actor's position gives sqrMagnitude 0 here.
        if (m_direction.sqrMagnitude < 0.1f)
        {
            // Too close to target -- use forward as best guess.
            m_direction = Actor.transform.forward;
        }
        Actor.transform.rotation = Quaternion.LookRotation(m_direction);

        NavMeshAgent.SetDestination(Actor.transform.position);
        NavMeshAgent.Stop();
        m_obstacleAvoidanceType = NavMeshAgent.obstacleAvoidanceType;
        // Avoidance stays off until Complete puts back the saved value.
        NavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;

        SageController animator = Animator;
        if (animator != null)
        {
            animator.SendMessage("Trigger", m_animation);
            animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);

            AnimatorEvents events = AnimatorEvents.Get(animator);
            events.OnAnimationEvent += OnAnimationEvent;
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
            animator.SetStateExitedDelegate("Default", m_animation, null);

            AnimatorEvents events = AnimatorEvents.Get(animator);
            events.OnAnimationEvent -= OnAnimationEvent;
        }

        // Must run before m_hitTargets is cleared, since its count is the reported result.
        AIManager.Instance.OnCombatantMeleeAttack(m_target, Controller, m_hitTargets.Count > 0);

        m_hitTargets.Clear();
        NavMeshAgent.obstacleAvoidanceType = m_obstacleAvoidanceType;

        OnParryWindowClose();

        m_lastDistance = 0f;
        if (animator != null)
        {
            animator.SetGlobalSpeed(1f);
        }
        m_isPlayingAntic = false;

        StopAllCoroutines();
        base.Complete();
    }

    private IEnumerator Move()
    {
        // Wait for the desired move start frame.
        float timer = 0f;
        // Frames are converted at a fixed 30 per second, and the antic slows this wait as well as
        // the movement below.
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
        // Same incremental scheme as the curve trace: e.g. progress 0.5 on the default curve gives
        // 2.5 of the 5 units, and only the gain since last frame is stepped.
        float distance = Mathf.Clamp01(m_moveCurve.Evaluate(a_progress)) * m_distance;
        float distanceDelta = distance - m_lastDistance;
        if (distanceDelta != 0f)
        {
            NavMeshHit meshHit;
            NavMeshAgent navMeshAgent = NavMeshAgent;
            // Casts from the agent to where this step would end; true means the navmesh blocks the
            // step.
            if (navMeshAgent.Raycast(navMeshAgent.transform.position + m_direction * distanceDelta, out meshHit))
            {
                RaycastHit hit;
                // Sphere cast from the aim point with the targetable's radius on layer mask 1
                // (layer 0 only), reaching the step plus the agent radius; a hit posts the heavy
                // environment effect, a miss the light one.
                if (Physics.SphereCast(Targetable.AimTransform.position, Targetable.Radius, m_direction, out hit, distanceDelta + navMeshAgent.radius, 1))
                {
                    Actor.PostStimulus(new StimulusHit(m_environmentHitHeavy, -m_direction, false, false));
                }
                else
                {
                    Actor.PostStimulus(new StimulusHit(m_environmentHitLight, -m_direction, false, false));
                }

                // The step is shortened to the raycast's hit distance, with an infinite distance
                // treated as no movement. A stimulus is posted on every blocked step.
                distanceDelta = meshHit.distance;
                if (distanceDelta == float.PositiveInfinity || distanceDelta == float.NegativeInfinity)
                {
                    distanceDelta = 0f;
                }
            }

            Targetable targetable = Targetable;
            // Sweeps a volume twice the agent radius wide and the agent height tall along the
            // step, on all teams.
            List<Targetable> targets = targetable.EnumerateWithinCast(m_direction, distanceDelta, navMeshAgent.radius * 2f, navMeshAgent.height, TeamType.All);
            foreach (Targetable target in targets)
            {
                if (!m_hitTargets.Contains(target))
                {
                    m_hitTargets.Add(target);
                    CombatEffect.Apply(this, new CombatTarget(target), Actor.transform);
                }
            }

            Vector3 movement = m_direction * distanceDelta;
            navMeshAgent.Move(movement); // Raycast handled by NavMeshAgent.
        }

        // Records the curve's distance even when the step was shortened, so the next delta is
        // measured from the planned distance rather than from where the agent stopped.
        m_lastDistance = distance;
    }

    private void OnAnimationExit()
    {
        Complete();
    }

    private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
    {
        if (!a_animatorEvents.IsEventFromState(m_animation, a_animationEvent))
            return;

        switch (a_animationEvent.stringParameter)
        {
            case "parry":
                OnParryWindowOpen();
                break;

            case "antic_start":
                OnStartAntic();
                break;

            case "antic_stop":
                OnStopAntic();
                break;
        }
    }

    private void OnParryWindowOpen()
    {
        m_parryTime = Time.time;
        // Always uses the non-blockable parry effect, matching the false passed when it stops.
        CombatUtils.StartParryEffect(EffectSet, Model, false);
    }

    private void OnParryWindowClose()
    {
        if (m_parryTime != null)
        {
            CombatUtils.StopParryEffect(EffectSet, Model, false);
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

    private IEnumerator PlayAntic()
    {
        // Unlike a countered dash, nothing here holds the slow speed beyond the antic_stop event.
        Animator.SetGlobalSpeed(m_anticSpeed);
        while (m_isPlayingAntic)
            yield return null;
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
        // Counter and CounterCancel throw NotSupportedException, and this always reports that
        // countering is unavailable.
        get { return false; }
    }

    public void Counter(bool a_pause)
    {
        throw new System.NotSupportedException();
    }

    public void CounterCancel()
    {
        throw new System.NotSupportedException();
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
        get { return false; }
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
    public IEnumerable<CombatEffect> CombatEffects
    {
        // Effects are taken from the children of m_effects if set, otherwise from this component's
        // own transform.
        get { return ObjectUtils.GetChildren<CombatEffect>(m_effects != null ? m_effects : transform); }
    }

    public CombatSourceInfo CombatSourceInfo
    {
        get { return null; }
    }

    public bool IsBlockable
    {
        // Unlike IsInterceptable's plain field, nothing else here affects blockability; it is just
        // the inspector setting.
        get { return m_isBlockable; }
    }

    public bool IsInterceptable
    {
        get { return m_isInterceptable; }
    }
    #endregion // ICombatEffectContainer
}
