/*
 * Travelling bolt: each frame it may steer toward its Target, then moves forward by m_speed. It
 * stops at the nearest collider that either is not a Targetable or passes IsTarget. It lays a
 * segment every m_interval units of travel under a separate parent object. Segments report trigger
 * entries and exits through OnEnter and OnExit, and the bolt keeps one entry per target with a
 * reference count. Expire runs on timeout, on exceeding m_range, on a hit, or after applying to an
 * enemy of the source; it disengages the segments, and the next Update disengages the bolt.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombatProxyLightning : CombatProxy
{
    [SerializeField] float m_range;
    [SerializeField] float m_timeOut;
    [SerializeField] float m_trackingSpeed;
    [SerializeField] bool m_applyOnInterval;
    [SerializeField] bool m_revertOnExit;
    [SerializeField] float m_speed = 10f;
    [SerializeField] float m_interval = 1f;
    [SerializeField] float m_applyInterval = 1f;
    [SerializeField] CombatProxyLightningSegment m_segmentPrefab;
    Transform m_segmentParent;
    Vector3 m_lastPosition;
    List<CombatProxyLightningSegment> m_segments = new List<CombatProxyLightningSegment>();
    List<ProxyTarget> m_targets = new List<ProxyTarget>();
    /// <summary>
    /// Total distance travelled, compared with m_range.
    /// </summary>
    float m_distance;
    float m_time;
    float m_nextApplyTime;
    int m_collisionMask;
    bool m_isExpiring;

    protected override void Awake()
    {
        base.Awake();
        // Four named layers are combined into the raycast mask used by FindHitAlongPath; the & 31
        // keeps each shift count within 0 to 31.
        m_collisionMask = 1 << LayerMask.NameToLayer("Default");
        m_collisionMask |= 1 << (LayerMask.NameToLayer("Ground") & 31);
        m_collisionMask |= 1 << (LayerMask.NameToLayer("Actor") & 31);
        m_collisionMask |= 1 << (LayerMask.NameToLayer("Obstacle") & 31);
    }

    private void Update()
    {
        // Expire only disengages segments; the bolt itself disengages on the following frame.
        if(m_isExpiring)
        {
            Disengage();
            return;
        }

        if (m_timeOut > 0f && Time.time - m_time > m_timeOut)
        {
            Expire();
            return;            
        }
        if (m_range > 0f && m_distance > m_range)
        {
            Expire();
            return;
        }
        // Turns toward the target's aim point, or its stored position when it has no Targetable,
        // by at most m_trackingSpeed degrees per second.
        if (m_trackingSpeed > 0f)
        {
            Vector3 targetPos = Target.Position;
            if (Target.Targetable != null)
            {
                targetPos = Target.Targetable.AimTransform.position;
            }
            Vector3 toTarget = (targetPos - transform.position).normalized;
            Quaternion targetRotation = Quaternion.LookRotation(toTarget);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, m_trackingSpeed * Time.deltaTime);
        }
        float distance = m_speed * Time.deltaTime;
        if (distance > 0f)
        {
            Hit hit;
            // The raycast covers only this frame's step. On a hit the bolt moves exactly to the
            // hit point and expires, without adding that step to m_distance.
            if (FindHitAlongPath(transform.position, transform.forward, out hit, distance))
            {
                transform.position += transform.forward * hit.Distance;
                Expire();
                return;
            }
            transform.position += transform.forward * distance;
            m_distance += distance;
        }
        // Lays segments at fixed spacing along the travelled path and carries the remainder to the
        // next frame. Example: m_interval 1 with the bolt 2.5 past m_lastPosition places segments
        // at 1 and 2, leaving 0.5 for later.
        Vector3 diff = transform.position - m_lastPosition;
        float diffMagnitude = diff.magnitude;
        if (diffMagnitude > 0f)
        {
            diff /= diffMagnitude;
            while (diffMagnitude > m_interval)
            {
                m_lastPosition += diff * m_interval;
                diffMagnitude -= m_interval;
                CombatProxyLightningSegment segment = ObjectUtils.Instantiate(m_segmentPrefab, m_segmentParent, m_lastPosition, Quaternion.LookRotation(diff));
                ObjectUtils.SetLayerRecursively(segment.gameObject, 0, gameObject.layer);
                segment.Engage(this);
                m_segments.Add(segment);
            }
        }
        // In interval mode every tracked target is re-applied each period, and the bolt expires
        // after any pass that touched an enemy of the source.
        if (m_applyOnInterval && Time.time > m_nextApplyTime)
        {
            m_nextApplyTime = Time.time + m_applyInterval;
            bool hitEnemy = false;
            for (int i = 0; i < m_targets.Count; i++)
            {
                ProxyTarget target = m_targets[i];
                if (target.Targetable)
                {
                    target.EffectMask = ApplyEffects(new CombatTarget(target.Targetable), transform);
                    m_targets[i] = target;
                    if ((Effect.Source != null) && Effect.Source.IsEnemy(target.Targetable))
                    {
                        hitEnemy = true;
                    }
                }
            }
            if(hitEnemy)
            {
                Expire();                
            }
        }
    }

    /// <summary>
    /// The first contact from any segment adds the target. Outside interval mode that first contact
    /// applies the effect at once and expires the bolt if the target is an enemy of the source.
    /// Later contacts only raise ReferenceCount by one.
    /// </summary>
    public void OnEnter(Targetable a_target)
    {
        if (IsTarget(a_target))
        {
            int targetIndex = GetTargetIndex(a_target);
            if (targetIndex == -1)
            {
                int effectMask = 0;
                if (!m_applyOnInterval)
                {
                    effectMask = ApplyEffects(new CombatTarget(a_target), transform);
                }
                m_targets.Add(new ProxyTarget(a_target, effectMask));
                if (!m_applyOnInterval && (Effect.Source != null) && Effect.Source.IsEnemy(a_target))
                {
                    Expire();
                }
            }
            else
            {
                ProxyTarget target = m_targets[targetIndex];
                m_targets[targetIndex] = new ProxyTarget { Targetable = target.Targetable, EffectMask = target.EffectMask, ReferenceCount = target.ReferenceCount + 1 };
            }
        }
    }

    /// <summary>
    /// The entry is removed, and reverted under m_revertOnExit, only when its count is 1. Otherwise
    /// the count is lowered, so a target still touched by another segment stays tracked.
    /// </summary>
    public void OnExit(Targetable a_target)
    {
        int targetIndex = GetTargetIndex(a_target);
        if (targetIndex != -1)
        {
            ProxyTarget target = m_targets[targetIndex];
            if (target.ReferenceCount == 1)
            {
                m_targets.RemoveAt(targetIndex);
                if (m_revertOnExit)
                {
                    RevertEffects(new CombatTarget(a_target), target.EffectMask);
                }
            }
            else
            {
                m_targets[targetIndex] = new ProxyTarget { Targetable = target.Targetable, EffectMask = target.EffectMask, ReferenceCount = target.ReferenceCount - 1 };
            }
        }
    }

    /// <summary>
    /// Called by a segment as it disengages, which is why Expire walks the list backwards.
    /// </summary>
    public void RemoveSegment(CombatProxyLightningSegment a_segment)
    {
        m_segments.Remove(a_segment);
    }

    /// <summary>
    /// Segments are laid starting from the spawn point. The segment parent is a new root object, so
    /// it does not follow the bolt as it moves.
    /// </summary>
    protected override void OnEngage()
    {
        m_lastPosition = transform.position;
        m_time = Time.time;
        m_nextApplyTime = Time.time + m_applyInterval;
        GameObject go = new GameObject(name + "_SegmentParent");
        m_segmentParent = go.transform;
    }

    protected override void OnDisengage()
    {
        if(m_revertOnExit)
        {
            for (int i = 0; i < m_targets.Count; i++)
            {
                ProxyTarget target = m_targets[i];
                if (target.Targetable)
                {
                    RevertEffects(new CombatTarget(target.Targetable), target.EffectMask);
                }
            }
        }
        m_targets.Clear();
        ObjectUtils.Destroy(m_segmentParent.gameObject);
        m_segmentParent = null;
    }

    private int GetTargetIndex(Targetable a_target)
    {
        for (int i = 0; i < m_targets.Count; i++)
        {
            if (m_targets[i].Targetable == a_target)
            {
                return i;
            }
        }
        return -1;
    }

    private struct Hit
    {
        public Collider Collider;
        public float Distance;
    }

    /// <summary>
    /// RaycastAll returns hits in no set order, so the nearest qualifying hit is picked by
    /// distance. Plain geometry always blocks, while a Targetable blocks only if it passes
    /// IsTarget.
    /// </summary>
    private bool FindHitAlongPath(Vector3 a_position, Vector3 a_direction, out Hit a_hit, float a_distance)
    {
        a_hit = new Hit();
        RaycastHit[] hits = Physics.RaycastAll(a_position, a_direction, a_distance, m_collisionMask);
        foreach (RaycastHit hit in hits)
        {
            Targetable target = TargetUtils.GetTargetable(hit.collider);
            if (target == null || IsTarget(target))
            {
                if (a_hit.Collider == null || hit.distance < a_hit.Distance)
                {
                    a_hit = new Hit { Collider = hit.collider, Distance = hit.distance };
                }
            }
        }
        return a_hit.Collider != null;
    }

    /// <summary>
    /// Walks backwards because each segment's Disengage removes it from m_segments through
    /// RemoveSegment.
    /// </summary>
    void Expire()
    {
        m_isExpiring = true;
        for (int i = m_segments.Count - 1; i >= 0; i--)
        {
            m_segments[i].Disengage();
        }
    }
}
