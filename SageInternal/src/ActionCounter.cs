/*
 * Runs a counter in one of three modes chosen in Begin: Melee when an enemy within the default
 * attack range is running a counterable parry action, Ranged when a non-expiring projectile is
 * waiting to be reflected, and None otherwise, which only plays a fail animation. m_mode then
 * routes Process, Complete and every animator event to the matching per-mode method, so it must be
 * set before any of them run. Melee movement and turning are driven each tick from start times
 * measured in 30 fps animation frames. Animator events ("hit", "ponr", "transition", trails, time
 * dilation) and state-exit delegates advance the action and end it through Complete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Domain;

public class ActionCounter : Action,
    IActionReflect,
    IActionResult,
    IActionTarget,
    IActionTransition
{
    //
    // Members
    //

    private CounterMode m_mode;

    /// <summary>
    /// Only one of m_counter and m_reflect is set per run, matching the chosen mode.
    /// </summary>
    private PlayerCombatCounter m_counter;
    private PlayerCombatReflect m_reflect;

    private Targetable m_target;
    private IActionParry m_action;
    private CombatProxyProjectile m_projectile;

    private Vector3 m_direction;
    /// <summary>
    /// Actor position at Begin; ProcessMelee measures the target distance from here, so the travel
    /// distance is the total from the start point.
    /// </summary>
    private Vector3 m_moveFrom;
    private float m_distanceToTravel;
    /// <summary>
    /// Distances already applied by the move curves; each tick moves only the difference from
    /// these.
    /// </summary>
    private float m_lastDistance;
    private float m_lastSecondaryDistance;
    /// <summary>
    /// m_moving, m_secondaryMoving and m_turning hold Time.time values at which each motion starts,
    /// not durations.
    /// </summary>
    private float m_moving;
    private float m_secondaryMoving;
    private float m_turning;
    /// <summary>
    /// Signed angle of the initial turn (negative means turning left); TurnToProgress uses its sign
    /// and size.
    /// </summary>
    private float m_turningAngle;

    private bool m_canTransition;
    private bool m_result;
    private bool m_trail;
    private bool m_hasReachedPointOfNoReturn;

    //
    // Properties
    //

    public Targetable Targetable
    {
        get { return Actor.GetComponent<Targetable>(); }
    }

    public CounterMode Mode
    {
        get { return m_mode; }
    }

    public PlayerCombatCounter Counter
    {
        get { return m_counter; }
    }

    private PlayerController Controller
    {
        get { return Actor.GetComponent<PlayerController>(); }
    }

    private SageController Animator
    {
        get { return Controller.Animator; }
    }

    private UnityEngine.NavMeshAgent NavMeshAgent
    {
        get { return Actor.GetComponent<UnityEngine.NavMeshAgent>(); }
    }

    //
    // Methods
    //

    public override bool Begin()
    {
        if (!base.Begin())
            return false;

        // Clears the previous run's state, because the same instance can be begun again.
        m_counter = null;
        m_reflect = null;
        m_target = null;
        m_projectile = null;
        m_result = false;

        Targetable closestTarget = null;

        PlayerController controller = Controller;
        Targetable targetable = Targetable;
        // A melee counter is searched for only while the combat Counter value is above zero.
        if (0 < controller.Combat.Counter)
        {
            var potentials = targetable.EnumerateWithinRadius(
                controller.Combat.DefaultAttackRange,
                targetable.GetEnemyTeams());
            // Takes the first candidate in enumeration order whose running parry action can be
            // countered; the distances are not compared here.
            foreach (var potential in potentials)
            {
                if (GetAction(potential) != null)
                {
                    closestTarget = potential;
                    break;
                }
            }
        }

        if (closestTarget != null)
        {
            m_target = closestTarget;
            return BeginMelee();
        }
        else if (controller.ProjectileToReflect != null &&
            !controller.ProjectileToReflect.IsExpiring)
        {
            m_projectile = controller.ProjectileToReflect;
            return BeginRanged();
        }
        else
        {
            return BeginNone();
        }
    }

    public override bool Process()
    {
        if (!base.Process())
            return false;

        switch (m_mode)
        {
        case CounterMode.None:
            return ProcessNone();
        case CounterMode.Melee:
            return ProcessMelee();
        case CounterMode.Ranged:
            return ProcessRanged();
        default:
            // Reached only if m_mode holds a value outside the three modes.
            throw new System.NotSupportedException();
        }
    }

    public override void Complete()
    {
        switch (m_mode)
        {
        case CounterMode.None:
            CompleteNone();
            break;
        case CounterMode.Melee:
            CompleteMelee();
            break;
        case CounterMode.Ranged:
            CompleteRanged();
            break;
        default:
            throw new System.NotSupportedException();
        }

        // Stops the TimeDilation coroutine; CompleteMelee has already set the time scale back to
        // 1, so a stopped dilation does not leave the game slowed.
        base.StopAllCoroutines();

        base.Complete();
    }

    //
    // Counter - Private
    //

    private bool BeginNone()
    {
        m_mode = CounterMode.None;

        var animator = Animator;
        animator.SetFloat("AttackSpeed", Controller.CalculateAttackSpeed());
        animator.SendMessage("Trigger", "CounterFail");

        // Ends the action when the fail animation state exits.
        animator.SetStateExitedDelegate("Default", "CounterFail", OnFailAnimationExit);

        // The fail case is committed at once and has no "ponr" event.
        m_hasReachedPointOfNoReturn = true;
        return true;
    }

    private bool BeginMelee()
    {
        m_mode = CounterMode.Melee;

        PlayerController controller = Controller;
        controller.Combat.StopTimedResetAttack();

        var targetable = Targetable;
        m_direction = m_target.AimTransform.position - targetable.AimTransform.position;
        m_direction.y = 0;

        // Signed angle to the target: negative when the target lies left of the actor's right
        // vector, e.g. -45 for a target ahead-left; it selects the counter.
        float rotationDifference = Vector3.Angle(Actor.transform.forward, m_direction);
        if (Vector3.Dot(Actor.transform.right, m_direction) < 0)
            rotationDifference = -rotationDifference;

        m_counter = controller.Combat.GetNextCounter(rotationDifference);
        m_counter.Use();

        m_action = GetAction(m_target);
        // Notifies the target's parry action, telling it whether to pause.
        m_action.Counter(m_counter.PauseTarget);

        // The parry effect plays only when the counter pauses the target and the target's action
        // exposes combat source info with a suffix.
        if (m_counter.PauseTarget && m_action as ICombatEffectContainer != null)
        {
            var cs = (m_action as ICombatEffectContainer).CombatSourceInfo;
            if (cs != null && !string.IsNullOrEmpty(cs.ParryEffectSuffix))
            {
                Equipment equipment = null;
                switch (m_counter.CombatSource)
                {
                case CombatSource.Primary:
                    equipment = controller.Inventory.Weapon;
                    break;
                case CombatSource.Secondary:
                    equipment = controller.Inventory.Shield;
                    break;
                }

                if (equipment != null)
                {
                    equipment.EffectSet.Trigger("parry" + cs.ParryEffectSuffix, equipment.Model);
                }
            }
        }

        float distance = m_direction.magnitude;
        // Normalizes only when non-zero, so a target at the same horizontal spot leaves a zero
        // vector instead of dividing by zero.
        if (distance > 0)
            m_direction /= distance;

        Vector3 positionToMoveTo = Actor.transform.position;

        float attackRange =
            m_counter.IdealSeparation +
            (m_target.UseRadiusInCombat ? m_target.Radius : 0);

        // With IdealSeparation 1.5 and a target radius 0.5 in use, the stand-off is 2; a target 5
        // away sets the goal 2 short of it, otherwise the actor stays put.
        if (attackRange < distance)
        {
            positionToMoveTo = m_target.transform.position - m_direction * (attackRange);
        }

        m_distanceToTravel = Vector3.Distance(Actor.transform.position, positionToMoveTo);

        // The agent is halted on its own position, so the only motion comes from the Move calls
        // made in Process.
        NavMeshAgent.SetDestination(Actor.transform.position);
        NavMeshAgent.Stop();

        var animator = Animator;
        animator.SetFloat("AttackSpeed", controller.CalculateAttackSpeed());
        animator.SendMessage("Trigger", m_counter.Animation);
        animator.SetStateExitedDelegate("Default", m_counter.Animation, OnAnimationExit);

        var animatorEvents = AnimatorEvents.Get(animator);
        animatorEvents.OnAnimationEvent += OnAnimationEvent;

        // Frame counts are converted at 30 per second; MoveStartFrame 15 starts the move 0.5 s
        // after Begin.
        m_moving = Time.time + (m_counter.MoveStartFrame / 30.0f);
        m_secondaryMoving = Time.time + (m_counter.SecondaryMoveStartFrame / 30.0f);
        m_turning = Time.time + (m_counter.TurnStartFrame / 30.0f);
        m_moveFrom = Actor.transform.position;

        var desiredDirection = new Vector3(m_direction.x, 0, m_direction.z).normalized;

        m_turningAngle = Vector3.Angle(Actor.transform.forward, desiredDirection);
        if (Vector3.Dot(Actor.transform.right, desiredDirection) < 0)
            m_turningAngle = -m_turningAngle;

        return true;
    }

    private bool BeginRanged()
    {
        m_mode = CounterMode.Ranged;

        PlayerController controller = Controller;
        controller.Combat.StopTimedResetAttack();

        var transform = m_projectile.transform;
        // Faces against the projectile's travel direction, toward where it is coming from.
        m_direction = -transform.forward;

        float rotation = Vector3.Angle(Actor.transform.forward, m_direction);
        if (Vector3.Dot(Actor.transform.right, m_direction) < 0)
            rotation = -rotation;

        m_reflect = controller.Combat.GetNextReflect(rotation);

        m_reflect.Use();

        // Reflect is called as the counter starts, before any animation event.
        m_projectile.Reflect(Targetable);

        NavMeshAgent.SetDestination(Actor.transform.position);
        NavMeshAgent.Stop();

        var animator = Animator;
        animator.SetFloat("AttackSpeed", controller.CalculateAttackSpeed());
        animator.SendMessage("Trigger", m_reflect.Animation);

        animator.SetStateExitedDelegate("Default", m_reflect.Animation + "Out", OnAnimationExit);

        var animatorEvents = AnimatorEvents.Get(animator);
        animatorEvents.OnAnimationEvent += OnAnimationEvent;

        // Ranged counters only turn and never move.
        m_turning = Time.time + (m_reflect.TurnStartFrame / 30.0f);
        m_turningAngle = Vector3.Angle(Actor.transform.forward, m_direction);
        if (Vector3.Dot(Actor.transform.right, m_direction) < 0)
            m_turningAngle = -m_turningAngle;

        // A ranged counter is committed at once.
        m_hasReachedPointOfNoReturn = true;
        return true;
    }

    private bool ProcessNone()
    {
        return true;
    }

    private bool ProcessMelee()
    {
        // Until the point of no return the aim and the travel distance are refreshed each tick, so
        // a moving target is tracked; after it they are frozen.
        if (m_target != null && !m_hasReachedPointOfNoReturn)
        {
            m_direction = m_target.AimTransform.position - Targetable.AimTransform.position;
            m_direction.y = 0;
            m_direction.Normalize();

            float distance = Vector3.Distance(m_moveFrom, m_target.transform.position);

            float attackRange =
                m_counter.IdealSeparation +
                (m_target.UseRadiusInCombat ? m_target.Radius : 0);

            if (attackRange < distance)
            {
                // Capped so the lunge never passes the default attack range; distance 6, stand-off
                // 2, range 4, separation 1.5 gives min(4, 2.5) = 2.5.
                m_distanceToTravel = Mathf.Min(
                    distance - attackRange,
                    Controller.Combat.DefaultAttackRange - m_counter.IdealSeparation);
            }
            else
            {
                m_distanceToTravel = 0f;
            }
        }

        float moveDuration = m_counter.MoveFrames / 30.0f;
        // Progress runs from 0 before the start time to 1 once the move's frames have elapsed.
        float moveProgress = Mathf.Clamp01((Time.time - m_moving) / moveDuration);

        MoveToProgress(moveProgress);

        float secondaryDuration = m_counter.SecondaryMoveFrames / 30.0f;
        float secondaryProgress = Mathf.Clamp01((Time.time - m_secondaryMoving) / secondaryDuration);

        SecondaryMoveToProgress(secondaryProgress);

        float turnDuration = m_counter.TurnFrames / 30.0f;
        // A zero turn duration counts as complete, so the actor snaps to face the target.
        float turnProgress = turnDuration > 0 ? Mathf.Clamp01((Time.time - m_turning) / turnDuration) : 1.0f;

        TurnToProgress(turnProgress);

        // The attack speed is pushed every tick, so changes made during the counter reach the
        // animation.
        Animator.SetFloat("AttackSpeed", Controller.CalculateAttackSpeed());
        return true;
    }

    private bool ProcessRanged()
    {
        float turnDuration = m_reflect.TurnFrames / 30.0f;
        float turnProgress = turnDuration > 0 ? Mathf.Clamp01((Time.time - m_turning) / turnDuration) : 1.0f;

        TurnToProgress(turnProgress);

        Animator.SetFloat("AttackSpeed", Controller.CalculateAttackSpeed());
        return true;
    }

    private void CompleteNone()
    {
        var animator = Animator;
        // Clears the exit delegate set in BeginNone so it cannot call Complete again.
        animator.SetStateExitedDelegate("Default", "CounterFail", null);

        m_hasReachedPointOfNoReturn = false;
    }

    private void CompleteMelee()
    {
        // A target still held here was not dropped at the point of no return, so its parry action
        // is released.
        if (m_target != null)
        {
            CancelCounter();
        }

        Controller.Combat.StartTimedResetAttack();

        m_lastDistance = 0;
        m_lastSecondaryDistance = 0;
        m_canTransition = false;
        m_hasReachedPointOfNoReturn = false;

        var animator = Animator;
        // Unhooks the exit delegate and the event handler added in BeginMelee, which would
        // otherwise fire on a later run.
        animator.SetStateExitedDelegate("Default", m_counter.Animation, null);

        var animatorEvents = AnimatorEvents.Get(animator);
        animatorEvents.OnAnimationEvent -= OnAnimationEvent;

        // Stops a trail that is still running when the action ends early.
        if (m_trail)
            OnTrailStop();

        Game.Instance.TimeScale = 1.0f;
    }

    private void CompleteRanged()
    {
        // Still set only if no impact came through OnReflect for it, so the pending reflect is
        // cancelled.
        if (m_projectile != null)
            m_projectile.CancelReflect(Targetable);

        Controller.Combat.StartTimedResetAttack();

        m_canTransition = false;
        m_hasReachedPointOfNoReturn = false;

        var animator = Animator;
        animator.SetStateExitedDelegate("Default", "Reflect_Out", null);

        var animatorEvents = AnimatorEvents.Get(animator);
        animatorEvents.OnAnimationEvent -= OnAnimationEvent;
    }

    private void MoveToProgress(float a_progress)
    {
        // The curve output is clamped and scaled by the total travel; with travel 3, a curve value
        // of 0.5 gives 1.5, and if 1.0 was already moved the actor moves 0.5 more.
        float distance = Mathf.Clamp01(m_counter.LerpCurve.Evaluate(a_progress)) * m_distanceToTravel;
        float difference = distance - m_lastDistance;

        if (difference != 0)
        {
            Vector3 move = m_direction * difference;
            // Each delta follows the current m_direction, so before the point of no return the
            // path bends after the target.
            NavMeshAgent.Move(move);
        }

        m_lastDistance = distance;
    }

    private void SecondaryMoveToProgress(float a_progress)
    {
        float distance = Mathf.Clamp01(m_counter.SecondaryLerpCurve.Evaluate(a_progress)) * m_counter.SecondaryMoveDistance;
        float difference = distance - m_lastSecondaryDistance;

        if (difference != 0)
        {
            // The secondary move uses the same delta scheme along m_direction rotated by
            // SecondaryMoveAngle about the vertical axis.
            Quaternion offsetRotation = Quaternion.Euler(0.0f, m_counter.SecondaryMoveAngle, 0.0f);
            Vector3 move = offsetRotation * m_direction * difference;

            NavMeshAgent.Move(move);
        }

        m_lastSecondaryDistance = distance;
    }

    private void TurnToProgress(float a_progress)
    {
        var actor = Actor.transform;

        var desiredDirection = new Vector3(m_direction.x, 0, m_direction.z).normalized;

        float rotationDifference = Vector3.Angle(actor.forward, desiredDirection);
        if (Vector3.Dot(actor.right, desiredDirection) < 0)
            rotationDifference = -rotationDifference;

        // Keeps the turn going in the direction of the initial turn; with an initial -90 and a
        // current +10, the difference becomes -190.
        if (rotationDifference > 0 && m_turningAngle < 0)
            rotationDifference = -180.0f - rotationDifference;
        else if (rotationDifference < 0 && m_turningAngle > 0)
            rotationDifference = 180.0f - rotationDifference;

        if (a_progress < 1)
        {
            // Turns over 60 degrees rotate by a fraction of the remaining difference each tick;
            // smaller ones turn at most 360 degrees per second.
            if (Mathf.Abs(m_turningAngle) > 60)
            {
                actor.Rotate(0, rotationDifference * a_progress, 0);
            }
            else
            {
                var desiredRotation = Quaternion.LookRotation(desiredDirection);
                actor.rotation = Quaternion.RotateTowards(actor.rotation, desiredRotation, 360 * Time.deltaTime);
            }
        }
        else
        {
            // NOTE - We force a turn to align us with the target on the last frame...
            actor.rotation = Quaternion.LookRotation(desiredDirection);
        }
    }

    private void CancelCounter()
    {
        if (m_action != null)
        {
            var action = m_action as Action;
            // CounterCancel is sent only while the parry action is still running; the reference is
            // dropped either way.
            if (action.IsRunning)
            {
                m_action.CounterCancel();
            }
        }

        m_action = null;
    }

    private void OnAnimationExit()
    {
        m_canTransition = false;

        // A melee counter that posts stimuli posts a custom stimulus here instead of completing
        // directly.
        if (m_mode == CounterMode.Melee && PostStimulii)
        {
            PostCustomStimulus();
        }
        else
        {
            Complete();
        }
    }

    private void OnFailAnimationExit()
    {
        Complete();
    }

    private void OnAnimationEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
    {
        switch (m_mode)
        {
        case CounterMode.None:
            OnAnimationEventNone(a_animatorEvents, a_animationEvent);
            break;
        case CounterMode.Melee:
            OnAnimationEventMelee(a_animatorEvents, a_animationEvent);
            break;
        case CounterMode.Ranged:
            OnAnimationEventRanged(a_animatorEvents, a_animationEvent);
            break;
        default:
            throw new System.NotSupportedException();
        }
    }

    private void OnAnimationEventNone(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
    {

    }

    private void OnAnimationEventMelee(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
    {
        // Ignores events raised by any other animation state, such as the one before the counter.
        if (m_counter == null ||
            !a_animatorEvents.IsEventFromState(m_counter.Animation, a_animationEvent))
            return;

        switch (a_animationEvent.stringParameter)
        {
        case "hit":
            OnHit();
            break;
        case "transition":
            OnTransition();
            break;
        case "ponr":
            OnPointOfNoReturn();
            break;
        case "trail_start":
            OnTrailStart();
            break;
        case "trail_stop":
            OnTrailStop();
            break;
        case "time_dilation_start":
            OnTimeDilation();
            break;
        }
    }

    private void OnAnimationEventRanged(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent)
    {
        // Accepts events from the reflect animation or from the "Reflect_Out" state.
        if (m_reflect == null ||
            (!a_animatorEvents.IsEventFromState(m_reflect.Animation, a_animationEvent) &&
             !a_animatorEvents.IsEventFromState("Reflect_Out", a_animationEvent)))
            return;

        switch (a_animationEvent.stringParameter)
        {
        case "transition":
            OnTransition();
            break;
        }
    }

    private void OnHit()
    {
        // m_target is null only if the point of no return dropped it, so Result is true only when
        // the hit lands on the countered target.
        if (m_target != null)
        {
            CombatEffect.Apply(m_counter, new CombatTarget(m_target), Actor.transform);
            m_result = true;
        }
        else
        {
            CombatEffect.Apply(m_counter, new CombatTarget(Actor.transform.position), Actor.transform);
            m_result = false;
        }
    }

    private void OnTransition()
    {
        m_canTransition = true;
    }

    private void OnPointOfNoReturn()
    {
        // Also stops ProcessMelee from re-aiming.
        m_hasReachedPointOfNoReturn = true;

        if (m_target != null)
        {
            Targetable targetable = Targetable;
            float distance = targetable.Distance(m_target);
            float angle = targetable.Angle(m_target, m_direction);

            // A target beyond HitRange or outside HitAngle at this moment gets its parry released,
            // and the later hit goes to the actor's own position.
            if (distance > m_counter.HitRange || angle > m_counter.HitAngle)
            {
                CancelCounter();
                m_target = null;
            }
        }
    }

    private void OnTrailStart()
    {
        // m_trail lets CompleteMelee stop a trail whose stop event never arrived.
        m_trail = true;
        if (!string.IsNullOrEmpty(m_counter.TrailStart))
        {
            if (m_counter.UseShieldForTrail)
            {
                var shield = Controller.Inventory.Shield;
                shield.EffectSet.Trigger(m_counter.TrailStart, shield.Model);
            }
            else
            {
                var weapon = Controller.Inventory.Weapon;
                weapon.EffectSet.Trigger(m_counter.TrailStart, weapon.Model);
            }
        }
    }

    private void OnTrailStop()
    {
        m_trail = false;
        if (!string.IsNullOrEmpty(m_counter.TrailStop))
        {
            if (m_counter.UseShieldForTrail)
            {
                var shield = Controller.Inventory.Shield;
                shield.EffectSet.Trigger(m_counter.TrailStop, shield.Model);
            }
            else
            {
                var weapon = Controller.Inventory.Weapon;
                weapon.EffectSet.Trigger(m_counter.TrailStop, weapon.Model);
            }
        }
    }

    private void OnTimeDilation()
    {
        // Time dilation plays only when a target is still held.
        if (m_target != null)
        {
            StartCoroutine(TimeDilation());
        }
    }

    IEnumerator TimeDilation()
    {
        TimeDilation timeDilation = CombatManager.Instance.MeleeTimeDilation;

        // Uses Game.RealTime so the timing is not slowed by the time scale it changes; with
        // Duration 0.5 and 0.25 s elapsed, the curve is read at 0.5.
        float time = Game.RealTime;
        while (Game.RealTime - time < timeDilation.Duration)
        {
            float t = (Game.RealTime - time) / timeDilation.Duration;
            Game.Instance.TimeScale = timeDilation.TimeScale.Evaluate(t);
            yield return null;
        }

        Game.Instance.TimeScale = 1.0f;
    }

    //
    // Static - Private
    //

    private static IActionParry GetAction(Targetable a_target)
    {
        var charActor = a_target.GetComponent<Actor>();
        if (charActor != null)
        {
            var action = charActor.GetRunningAction(typeof(IActionParry)) as IActionParry;
            if (action != null)
            {
                // A parry qualifies only while it has a parry time and reports that it can be
                // countered.
                if (action.ParryTime.HasValue && action.CanCounter)
                {
                    return action;
                }
            }
        }

        return null;
    }

    //
    // IActionTransition implementation
    //

    public bool CanTransition
    {
        // Set by "transition" events; cleared on animation exit and in Complete.
        get
        {
            return m_canTransition;
        }
    }

    public bool HasReachedPointOfNoReturn
    {
        get { return m_hasReachedPointOfNoReturn; }
    }

    //
    // IActionResult implementation
    //

    public bool Result
    {
        get
        {
            return m_result;
        }
    }

    //
    // IActionTarget implementation
    //

    public Targetable Target
    {
        get
        {
            return m_target;
        }
    }

    //
    // IActionReflect implementation
    //

    public bool CanReflect(CombatProxyProjectile a_projectile)
    {
        // Only a ranged counter accepts reflected projectiles.
        return m_mode == CounterMode.Ranged;
    }

    public void OnReflect(CombatProxyProjectile a_projectile)
    {
        PlayerController controller = Controller;
        controller.Reflected(a_projectile.Effect, Targetable);

        // The parry effect is played on the weapon or the shield, chosen by the reflect's combat
        // source.
        var cs = a_projectile.Effect.CombatSourceInfo;
        if (cs != null && !string.IsNullOrEmpty(cs.ParryEffectSuffix))
        {
            Equipment equipment = null;
            switch (m_reflect.CombatSource)
            {
            case CombatSource.Primary:
                equipment = controller.Inventory.Weapon;
                break;
            case CombatSource.Secondary:
                equipment = controller.Inventory.Shield;
                break;
            }

            if (equipment != null)
            {
                equipment.EffectSet.Trigger("parry" + cs.ParryEffectSuffix, equipment.Model);
            }
        }

        // Only the projectile chosen in Begin triggers the impact animation; clearing it keeps
        // CompleteRanged from cancelling its reflect.
        if (a_projectile == m_projectile)
        {
            Animator.SendMessage("Trigger", m_reflect.Animation + "Impact");
            m_projectile = null;
        }
    }

    public Targetable GetReflectTarget(CombatProxyProjectile a_projectile)
    {
        // A reflected projectile is aimed back at the source of its effect.
        return a_projectile.Effect.Source;
    }
}
