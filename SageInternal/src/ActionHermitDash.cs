/*
 * Moves the hermit in a straight, flat line toward the position carried by the active
 * StimulusHermitDash, then triggers an attack animation whose "hit" event applies this action's
 * combat effects around the hermit. Begin measures the distance and direction, halts the
 * NavMeshAgent's own path following, hooks the animator's state-exit delegate and event stream,
 * and starts the Dash coroutine, which waits, turns, steps along the navmesh until the distance is
 * used up and then triggers the attack. When the attack state exits back to Default, Complete
 * unhooks the animator, closes any parry window and stops the coroutine. The class also serves as
 * the ICombatEffectContainer for that hit.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ActionHermitDash : Action, ICombatEffectContainer
{
    //--------------
    // Serialized //
    //--------------

    [SerializeField]
    private Transform m_effects;
    
    [SerializeField]
    private string m_dashAnimation = "Dash";

    /// <summary>
    /// Used both as the trigger sent after the dash and as the state name whose exit completes the
    /// action and whose events are accepted.
    /// </summary>
    [SerializeField]
    private string m_attackAnimation = "DashAttack";

    /// <summary>
    /// Frames are converted at 30 per second, so the default 6 frames gives a 0.2 second turn.
    /// </summary>
    [SerializeField]
    private int m_turnFrames = 6;

    [SerializeField]
    private int m_turnStartFrame = 0;

    /// <summary>
    /// Multiplies the controller's CalculateMoveSpeed each frame of the dash.
    /// </summary>
    [SerializeField]
    private float m_moveSpeedScale = 1.0f;

    [SerializeField]
    private bool m_isBlockable;

    [SerializeField]
    private bool m_isInterceptable;

    //-------------
    // Variables //
    //-------------

    private Vector3 m_direction;
    /// <summary>
    /// Remaining dash length, reduced each frame by the Dash coroutine until it reaches zero.
    /// </summary>
    private float m_distance;
    private bool m_isParryWindowOpen;

    //----------------
    // ICombatEffect //
    //----------------

    CombatCategory ICombatEffectContainer.Category
    {
        get { return CombatCategory.Ability; }
    }

    CombatStage ICombatEffectContainer.Stage
    {
        get { return CombatStage.Start; }
    }

    private HermitController Controller
    {
        // Each accessor here calls GetComponent on every use; nothing is cached.
        get { return Actor.GetComponent<HermitController>(); }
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

    //----------
    // Action //
    //----------

    public override bool Begin()
    {
        if (!base.Begin())
        {
            return false;
        }

        // Expects the active stimulus to be a StimulusHermitDash; the as-cast gives null for any
        // other stimulus type.
        StimulusHermitDash stimulus = Actor.ActiveStimulus as StimulusHermitDash;

        Vector3 delta = stimulus.Position - Actor.transform.position;
        // Flattening keeps the dash horizontal; for example a delta of (3, 2, 4) gives distance 5
        // and direction (0.6, 0, 0.8).
        delta.y = 0.0f;
        m_distance = delta.magnitude;
        m_direction = delta.normalized;

        NavMeshAgent agent = NavMeshAgent;

        NavMeshHit navMeshHit;
        // NavMeshAgent.Raycast returns true when the straight line hits a navmesh edge before the
        // target, so the dash length is clipped to that edge.
        if (agent.Raycast(stimulus.Position, out navMeshHit))
        {
            // Allow targets off the navmesh
            m_distance = navMeshHit.distance;
        }

        // Setting the destination to the current position and stopping the agent leaves
        // NavMeshAgent.Move in the coroutine as the only source of motion.
        agent.SetDestination(Actor.transform.position);
        agent.Stop();

        SageController animator = Animator;
        if (animator != null)
        {
            animator.SendMessage("Trigger", m_dashAnimation);
            // Leaving the attack state for Default is what ends this action.
            animator.SetStateExitedDelegate("Default", m_attackAnimation, OnAnimationExit);

            AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
            animatorEvents.OnAnimationEvent += OnAnimationEvent;
        }

        StartCoroutine(Dash());

        return true;
    }

    public override void Complete()
    {
        SageController animator = Animator;
        if (animator != null)
        {
            animator.SetStateExitedDelegate("Default", m_attackAnimation, null);

            AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
            animatorEvents.OnAnimationEvent -= OnAnimationEvent;
        }

        OnParryWindowClose();

        // Stops the Dash coroutine if the action completes before the dash has finished.
        StopAllCoroutines();
        
        base.Complete();
    }

    private IEnumerator Dash()
    {
        HermitController controller = Controller;
        Actor actor = Actor;

        // Wait for turn start
        yield return new WaitForSeconds(m_turnStartFrame / 30.0f);

        // Turn to face target
        Quaternion from = actor.transform.rotation;
        Quaternion to = Quaternion.LookRotation(m_direction);

        float angle = Quaternion.Angle(from, to);
        float time = Time.time;
        float turnTime = m_turnFrames / 30.0f;

        while (Time.time - time < turnTime)
        {
            float turnProgress = (Time.time - time) / turnTime;

            // Turns over 60 degrees are slerped over the fixed turn time; smaller ones rotate at
            // 360 degrees per second, so a 30 degree turn needs about 1/12 second.
            if (angle > 60.0f)
            {
                actor.transform.rotation = Quaternion.Slerp(from, to, turnProgress);
            }
            else
            {
                actor.transform.rotation = Quaternion.RotateTowards(actor.transform.rotation, to, 360.0f * Time.deltaTime);
            }

            yield return null;
        }

        // Snap to final rotation
        actor.transform.rotation = to;

        // Dash
        while (m_distance > 0.0f)
        {
            // For example, a speed of 6, a scale of 1 and a 0.02 second frame give a 0.12 step;
            // with 0.05 left, the step is clamped to 0.05 and the loop ends.
            float delta = controller.CalculateMoveSpeed() * m_moveSpeedScale * Time.deltaTime;
            if (delta > m_distance)
            {
                delta = m_distance;
            }

            m_distance -= delta;

            // Move keeps the hermit constrained to the navmesh while stepping.
            NavMeshAgent.Move(m_direction * delta);

            yield return null;
        }

        // Attack
        Animator.SendMessage("Trigger", m_attackAnimation);
    }

    private void OnAnimationExit()
    {
        Complete();
    }

    private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
    {
        // The same AnimatorEvents carries events from every state, so only events from the attack
        // state are handled.
        if (!a_animatorEvents.IsEventFromState(m_attackAnimation, a_animationEvent))
        {
            return;
        }

        switch (a_animationEvent.stringParameter)
        {
            case "hit": { OnHit(); } break;
        }
    }

    private void OnHit()
    {
        // The target is the hermit's own position, so the effects centre on where the dash ended.
        CombatEffect.Apply(this, new CombatTarget(Actor.transform.position), Actor.transform);

        OnParryWindowClose();
    }

    private void OnParryWindowOpen()
    {
        m_isParryWindowOpen = true;
        CombatUtils.StartParryEffect(EffectSet, Model, false);
    }

    private void OnParryWindowClose()
    {
        if (m_isParryWindowOpen)
        {
            m_isParryWindowOpen = false;
            CombatUtils.StopParryEffect(EffectSet, Model, false);
        }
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
        // Effects are the CombatEffect children of m_effects, or of this action's own transform
        // when m_effects is unset.
        get { return ObjectUtils.GetChildren<CombatEffect>(m_effects != null ? m_effects : transform); }
    }

    public CombatSourceInfo CombatSourceInfo
    {
        get { return null; }
    }

    public bool IsBlockable
    {
        get { return m_isBlockable; }
    }

    public bool IsInterceptable
    {
        get { return m_isInterceptable; }
    }
}
