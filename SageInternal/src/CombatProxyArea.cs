/*
 * Trigger-volume effect area. Targetables entering this object's trigger are filtered and tracked
 * in m_targets. Each frame, those inside the ring and cone set by m_innerRadius and m_angle are
 * kept in m_areaTargets, where the effect is applied once on entry or repeatedly on an interval.
 * In proximity-mine mode a qualifying entry instead arms a timer that applies the effect once at
 * the area's position and then expires the area. Expiry can revert effects, and it stops effects
 * and plays "stop"; Update then waits for visuals and audio to finish before calling Disengage.
 * Areas appear in the static AllAreas from engage until disengage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity raises trigger events only when one of the pair has a Rigidbody, so requiring it lets this
/// area detect colliders that have none.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class CombatProxyArea : CombatProxy
{
    /// <summary>
    /// Full cone width in degrees around transform.forward. IsInArea compares against half of it,
    /// so 360 never rejects by angle.
    /// </summary>
    [SerializeField] float m_angle = 360f;
    [SerializeField] float m_innerRadius;
    /// <summary>
    /// Seconds after engage until expiry; zero or less never expires by time, though a mine
    /// detonation still does.
    /// </summary>
    [SerializeField] float m_timeOut = 10f;
    [SerializeField] float m_applyInterval = 1f;
    [SerializeField] float m_activationDelay;
    [SerializeField] float m_growTime;
    [SerializeField] float m_proximityDelay;
    [SerializeField] bool m_applyOnInterval;
    [SerializeField] bool m_isProximityMine;
    [SerializeField] bool m_revertOnExit;
    float m_time;
    float m_nextApplyTime;
    /// <summary>
    /// Detonation time of an armed proxy mine; while it is non-null the timeout and pending checks
    /// in Update are skipped.
    /// </summary>
    float? m_proximityTime;
    /// <summary>
    /// Full sphere radius captured at engage, the size reached when grow progress is 1.
    /// </summary>
    float m_colliderSize;
    /// <summary>
    /// Set at detonation so the next Update expires the area; it also stops the mine from
    /// re-arming.
    /// </summary>
    bool m_pendingDisengage;
    bool m_isExpiring;
    bool m_activated;
    /// <summary>
    /// Entrants that arrived before activation; they are handed to OnEnter once Update activates
    /// the area.
    /// </summary>
    List<Targetable> m_delayedActivationTargets = new List<Targetable>();
    /// <summary>
    /// Every admitted entrant still inside the trigger, whether or not it is inside the ring and
    /// cone.
    /// </summary>
    List<Targetable> m_targets = new List<Targetable>();
    /// <summary>
    /// The subset of m_targets currently inside the ring and cone, each with its stored effect
    /// mask.
    /// </summary>
    List<ProxyTarget> m_areaTargets = new List<ProxyTarget>();

    private static List<CombatProxyArea> m_allAreas = new List<CombatProxyArea>();

    public static List<CombatProxyArea> AllAreas
    {
        get { return m_allAreas; }
    }

    public int NumberOfTargets
    {
        get { return m_areaTargets.Count; }
    }

    private void Update()
    {
        // Once expiring, nothing else runs; the area disengages only when neither visual nor audio
        // effects are still alive.
        if (m_isExpiring)
        {
            if (!EffectUtils.IsAlive(this) && !EffectUtils.IsAudioAlive(this))
            {
                Disengage();
            }
            return;
        }

        // Activation runs once after the delay; the pending list is cleared on that pass.
        if (m_activationDelay > 0f && !m_activated && Time.time - m_time > m_activationDelay)
        {
            m_activated = true;
            TriggerActivateEffect();
            foreach (Targetable target in m_delayedActivationTargets)
            {
                OnEnter(target);
            }
            m_delayedActivationTargets.Clear();
        }

        // Expiry is deferred while a mine is armed, so an armed mine still detonates even after
        // its timeout has passed.
        if (m_proximityTime == null)
        {
            if (m_pendingDisengage || (m_timeOut > 0f && Time.time - m_time > m_timeOut))
            {
                Expire();
                return;
            }
        }

        // Re-runs the shape test for every tracked entrant each frame, since targets can move into
        // or out of the ring and cone while staying inside the trigger.
        UpdateAreaTargets();

        // Interval mode re-applies to every in-area target each period and replaces its stored
        // mask with the latest result. Example: m_applyInterval 1 and engage at t=5 puts the first
        // pass on the first frame after t=6.
        if (m_applyOnInterval && Time.time > m_nextApplyTime)
        {
            m_nextApplyTime = Time.time + m_applyInterval;
            for (int i = 0; i < m_areaTargets.Count; i++)
            {
                ProxyTarget target = m_areaTargets[i];
                if (target.Targetable)
                {
                    target.EffectMask = ApplyEffects(new CombatTarget(target.Targetable), transform);
                    // The updated copy is written back into the list.
                    m_areaTargets[i] = target;
                }
            }
        }

        // Detonation disarms the mine, schedules expiry for the next frame, and applies the effect
        // to a target built from this Targetable and the area's position; that result is not kept.
        if (m_proximityTime != null && Time.time >= m_proximityTime.Value)
        {
            m_proximityTime = null;
            m_pendingDisengage = true;
            ApplyEffects(new CombatTarget(Targetable, transform.position), transform);
        }

        if (m_growTime > 0f)
        {
            // Example: m_growTime 2 and 1 second after engage gives progress 0.5, so the sphere
            // radius is half of m_colliderSize.
            float progress = Mathf.Clamp01((Time.time - m_time) / m_growTime);
            SetGrowProgress(progress);
        }
    }

    private void OnTriggerEnter(Collider a_other)
    {
        Targetable target = TargetUtils.GetTargetable(a_other);
        if (target != null)
        {
            // Before the activation delay has passed, entrants are parked rather than admitted.
            if (Time.time - m_time > m_activationDelay)
            {
                OnEnter(target);
            }
            else
            {
                m_delayedActivationTargets.Add(target);
            }
        }
    }

    private void OnTriggerExit(Collider a_other)
    {
        Targetable target = TargetUtils.GetTargetable(a_other);
        if (target != null)
        {
            OnExit(target);
            // Also dropped from the parked list, so a target that leaves before activation is
            // never admitted.
            m_delayedActivationTargets.Remove(target);
        }
    }

    /// <summary>
    /// Editor drawing of the inner radius and the cone's two edge lines, using the sphere
    /// collider's radius as the edge length.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.matrix = Matrix4x4.identity;
        Gizmos.color = Color.yellow;
        if (m_innerRadius > 0f)
        {
            Gizmos.DrawWireSphere(transform.position, m_innerRadius);
        }
        if (m_angle < 360f)
        {
            float radius = 0;
            if (collider != null && collider is SphereCollider)
            {
                radius = ((SphereCollider)collider).radius;
            }
            if (radius > 0f)
            {
                Vector3 a = transform.position + Quaternion.Euler(0, -m_angle * 0.5f, 0) * transform.forward * radius;
                Vector3 b = transform.position + Quaternion.Euler(0, m_angle * 0.5f, 0) * transform.forward * radius;
                Gizmos.DrawLine(transform.position, a);
                Gizmos.DrawLine(transform.position, b);
            }
        }
    }

    /// <summary>
    /// Starts the clock used by timeout, activation and growth, captures the full collider radius
    /// before shrinking it to zero, and registers the area in AllAreas.
    /// </summary>
    protected override void OnEngage()
    {
        m_time = Time.time;
        m_activated = false;
        m_nextApplyTime = Time.time + m_applyInterval;
        if(m_growTime > 0f)
        {
            SphereCollider collider = this.collider as SphereCollider;
            if(collider != null)
            {
                m_colliderSize = collider.radius;
            }
            SetGrowProgress(0f);
        }
        m_allAreas.Add(this);
    }

    /// <summary>
    /// Expires first if that has not happened yet, so reverting and the stop effect still occur. It
    /// then resets all state and leaves AllAreas.
    /// </summary>
    protected override void OnDisengage()
    {
        if(!m_isExpiring)
        {
            Expire();
        }
        m_delayedActivationTargets.Clear();
        m_targets.Clear();
        m_areaTargets.Clear();
        m_proximityTime = null;
        m_pendingDisengage = false;
        m_isExpiring = false;
        m_allAreas.Remove(this);
    }

    private void OnEnter(Targetable a_target)
    {
        if (IsTarget(a_target))
        {
            // A mine arms only once, since an existing timer or a pending detonation is left
            // alone, and it never tracks targets.
            if (m_isProximityMine)
            {
                if (m_proximityTime == null && !m_pendingDisengage)
                {
                    m_proximityTime = Time.time + m_proximityDelay;
                }
            }
            else
            {
                // Tracked even if currently outside the cone; UpdateAreaTargets admits it to
                // m_areaTargets when it moves in.
                m_targets.Add(a_target);
                UpdateAreaTarget(a_target);
            }
        }
    }

    /// <summary>
    /// Leaving the trigger drops the target from both lists. Its effect is reverted only with
    /// m_revertOnExit, using the mask saved when it was applied.
    /// </summary>
    private void OnExit(Targetable a_target)
    {
        m_targets.Remove(a_target);
        int i = GetAreaTargetIndex(a_target);
        if (i != -1)
        {
            ProxyTarget target = m_areaTargets[i];
            m_areaTargets.RemoveAt(i);
            if (m_revertOnExit)
            {
                RevertEffects(new CombatTarget(a_target), target.EffectMask);
            }
        }
    }

    /// <summary>
    /// Used by this class in place of the base check: an expiring area accepts nothing, and an
    /// already-tracked target is not admitted twice.
    /// </summary>
    private bool IsTarget(Targetable a_target)
    {
        if(m_isExpiring)
        {
            return false;
        }
        if (m_targets.Contains(a_target))
        {
            return false;
        }
        return base.IsTarget(a_target);
    }

    /// <summary>
    /// Measured on the horizontal plane from the area to the target's aim point. Anything closer
    /// than m_innerRadius is excluded, and the cone test is skipped when the target is within its
    /// own Radius of the centre. Example: m_angle 90 accepts directions up to 45 degrees from
    /// forward.
    /// </summary>
    private bool IsInArea(Targetable a_target)
    {
        Vector3 dist = a_target.AimTransform.position - transform.position;
        dist.y = 0f;
        float distance = dist.magnitude;
        if (distance < m_innerRadius)
        {
            return false;
        }
        if (distance > a_target.Radius)
        {
            float angle = Vector3.Angle(transform.forward, dist / distance);
            if (angle > m_angle * 0.5f)
            {
                return false;
            }
        }
        return true;
    }

    private void UpdateAreaTargets()
    {
        foreach (Targetable target in m_targets)
        {
            UpdateAreaTarget(target);
        }
    }

    /// <summary>
    /// Moves a target into m_areaTargets when it enters the shape, applying at once unless interval
    /// mode is on, where the mask starts at 0 until the next pass. When the target leaves the shape
    /// it is moved out, with a revert only under m_revertOnExit.
    /// </summary>
    private void UpdateAreaTarget(Targetable a_target)
    {
        int i = GetAreaTargetIndex(a_target);
        if (IsInArea(a_target))
        {
            if (i == -1)
            {
                int effectMask = 0;
                if (!m_applyOnInterval)
                {
                    effectMask = ApplyEffects(new CombatTarget(a_target), transform);
                }
                m_areaTargets.Add(new ProxyTarget(a_target, effectMask));
            }
        }
        else if (i != -1)
        {
            ProxyTarget target = m_areaTargets[i];
            m_areaTargets.RemoveAt(i);
            if (m_revertOnExit)
            {
                RevertEffects(new CombatTarget(a_target), target.EffectMask);
            }
        }
    }

    private int GetAreaTargetIndex(Targetable a_target)
    {
        for (int i = 0; i < m_areaTargets.Count; i++)
        {
            if (m_areaTargets[i].Targetable == a_target)
            {
                return i;
            }
        }
        return -1;
    }

    private void SetGrowProgress(float a_progress)
    {
        SphereCollider collider = this.collider as SphereCollider;
        if (collider != null)
        {
            collider.radius = m_colliderSize * a_progress;
        }
    }

    /// <summary>
    /// Reverts every in-area target when m_revertOnExit is set but leaves the lists intact. Setting
    /// m_isExpiring makes IsTarget reject new entrants and makes Update wait for effects to end.
    /// </summary>
    private void Expire()
    {
        if(m_revertOnExit)
        {
            for (int i = 0; i < m_areaTargets.Count; i++)
            {
                ProxyTarget target = m_areaTargets[i];
                if (target.Targetable)
                {
                    RevertEffects(new CombatTarget(target.Targetable), target.EffectMask);
                }
            }
        }
        m_isExpiring = true;
        EffectUtils.Stop(this);
        TriggerStopEffect();
    }

    private void TriggerActivateEffect()
    {
        if (m_effectSet)
        {
            m_effectSet.Trigger("activate", m_model);
        }
    }
}
