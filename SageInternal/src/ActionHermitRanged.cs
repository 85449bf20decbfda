/*
 * Performs the hermit's ranged attack at the player's aim point, sampled once in Begin. Begin
 * triggers the ranged animation, hooks its state exit and animation events, saves the controller's
 * block settings before forcing a full 360 degree block, subscribes to OnHit and starts a turn
 * coroutine. Animation events drive the attack: "hit" applies the combat effects at the saved
 * point, "parry" opens a parry window, and "antic_start" and "antic_stop" slow the whole animator
 * to m_anticSpeed between them. A hit on a target carrying a PlayerController posts a
 * StimulusHermitDash toward it, and exiting the animation state calls Complete, which restores
 * speed, block settings and handlers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ActionHermitRanged : Action, ICombatEffectContainer
{
    //--------------
    // Serialized //
    //--------------

    [SerializeField]
    private Transform m_effects;

    [SerializeField]
    private string m_animation = "Ranged";

    /// <summary>
    /// Global animator speed during the antic; 0.15 plays it at 15 percent of normal speed.
    /// </summary>
    [SerializeField]
    private float m_anticSpeed = 0.15f;

    /// <summary>
    /// Frames are converted at 30 per second, so 6 frames turn the hermit in 0.2 seconds.
    /// </summary>
    [SerializeField]
    private int m_turnFrames = 6;

    [SerializeField]
    private int m_turnStartFrame = 0;

    [SerializeField]
    private bool m_isBlockable;

    [SerializeField]
    private bool m_isInterceptable;

    //-------------
    // Variables //
    //-------------

    private Vector3 m_targetPosition;
    private bool m_isParryWindowOpen;
    private bool m_isPlayingAntic;
    /// <summary>
    /// Block settings in effect before Begin, restored in Complete.
    /// </summary>
    private float m_previousBlockAngle;
    private bool m_previousForceBlock;


    //----------------
    // ICombatEffect //
    //----------------

    CombatCategory ICombatEffectContainer.Category
    {
        get { return CombatCategory.Ranged; }
    }

    CombatStage ICombatEffectContainer.Stage
    {
        get { return CombatStage.Start; }
    }

    private HermitController Controller
    {
        get { return Actor.GetComponent<HermitController>(); }
    }

    private SageController Animator
    {
        get { return Controller.Model.Animator; }
    }

    private Targetable Targetable
    {
        get { return Actor.GetComponent<Targetable>(); }
    }

    private NavMeshAgent NavMeshAgent
    {
        get { return Actor.GetComponent<NavMeshAgent>(); }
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

        // Aims at the player's Targetable AimTransform rather than the player's root position.
        m_targetPosition = PlayerController.Instance.GetComponent<Targetable>().AimTransform.position;

        SageController animator = Animator;
        if (animator != null)
        {
            animator.SendMessage("Trigger", m_animation);
            animator.SetStateExitedDelegate("Default", m_animation, OnAnimationExit);

            AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
            animatorEvents.OnAnimationEvent += OnAnimationEvent;
        }

        HermitController controller = Controller;
        m_previousBlockAngle = controller.BlockAngle;
        m_previousForceBlock = controller.ForceBlock;
        // 360 degrees makes the forced block cover every direction while the attack plays.
        controller.BlockAngle = 360.0f;
        controller.ForceBlock = true;
        controller.OnHit += OnHitTarget;

        StartCoroutine(Turn());

        return true;
    }

    public override void Complete()
    {
        SageController animator = Animator;
        if (animator != null)
        {
            animator.SetStateExitedDelegate("Default", m_animation, null);
            // Resets speed here because StopAllCoroutines below can cut PlayAntic off before it
            // restores normal speed.
            animator.SetGlobalSpeed(1.0f);

            AnimatorEvents animatorEvents = AnimatorEvents.Get(animator);
            animatorEvents.OnAnimationEvent -= OnAnimationEvent;
        }

        Controller.OnHit -= OnHitTarget;
        Controller.BlockAngle = m_previousBlockAngle;
        Controller.ForceBlock = m_previousForceBlock;

        OnParryWindowClose();
        m_isPlayingAntic = false;

        StopAllCoroutines();
        
        base.Complete();
    }

    private IEnumerator Turn()
    {
        Actor actor = Actor;
       
        // Wait for turn start
        yield return new WaitForSeconds(m_turnStartFrame / 30.0f);

        // Turn to face target
        Vector3 delta = m_targetPosition - actor.transform.position;
        // The y component is dropped so the hermit only yaws toward the target.
        Vector3 lookDirection = new Vector3(delta.x, 0.0f, delta.z).normalized;

        Quaternion from = actor.transform.rotation;
        Quaternion to = Quaternion.LookRotation(lookDirection);

        float angle = Quaternion.Angle(from, to);
        float time = Time.time;
        float turnTime = m_turnFrames / 30.0f;

        while (Time.time - time < turnTime)
        {
            float turnProgress = (Time.time - time) / turnTime;

            // Turns over 60 degrees are slerped over the fixed turn time; smaller ones rotate at
            // 360 degrees per second.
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
    }

    private void OnAnimationExit()
    {
        Complete();
    }

    private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
    {
        if (!a_animatorEvents.IsEventFromState(m_animation, a_animationEvent))
        {
            return;
        }

        switch (a_animationEvent.stringParameter)
        {
            case "hit": { OnHit(); } break;
            case "parry": { OnParryWindowOpen(); } break;
            case "antic_start": { OnStartAntic(); } break;
            case "antic_stop": { OnStopAntic(); } break;
        }
    }

    private void OnHit()
    {
        // The effect lands at the point captured in Begin, not at the player's current position.
        CombatEffect.Apply(this, new CombatTarget(m_targetPosition), Actor.transform);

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

    private void OnStartAntic()
    {
        m_isPlayingAntic = true;
        // Each antic_start starts a new coroutine that polls m_isPlayingAntic every frame.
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

        // Normal speed returns on the frame after antic_stop clears the flag.
        Animator.SetGlobalSpeed(1.0f);
    }

    private void OnHitTarget(ICombatEffectContainer a_container, Targetable a_target, bool a_blocked, bool a_blockBreaker)
    {
        // Hits on anything without a PlayerController are ignored.
        if (a_target != null && a_target.GetComponent<PlayerController>() != null)
        {
            // The dash heads for the player's position at the moment of the hit, handing control
            // to ActionHermitDash via its stimulus.
            Actor.PostStimulus(new StimulusHermitDash(a_target.transform.position));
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
