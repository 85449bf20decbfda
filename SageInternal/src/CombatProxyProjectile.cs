/*
 * Flies a straight or homing projectile that is registered with CombatManager from engage until it
 * expires. Each Update it steers toward its target at up to m_trackingSpeed degrees per second, or
 * snaps toward a reflect target. It then sweeps the frame's distance for hits and applies effects
 * to the target or to the impact point. Reaching m_range with no reflect target applies effects at
 * its position and expires. A struck target whose running IActionReflect allows it turns the
 * projectile toward a new Target and resets its range. Expire stops effects, triggers an impact
 * effect named after the struck collider's material, and unregisters it; Disengage follows once
 * effects and audio end.
 */
using UnityEngine;

using System.Collections.Generic;

public class CombatProxyProjectile : CombatProxy
{
    private struct Hit
    {
        public Collider Collider;
        public float Distance;
    }

    /// <summary>
    /// In degrees per second, passed to RotateTowards. Zero disables steering unless a reflect
    /// target is set.
    /// </summary>
    [SerializeField]
    private float m_trackingSpeed;

    [SerializeField]
    private float m_radius;

    /// <summary>
    /// When set, OnEngage replaces m_range with the launch distance to the target's aim point.
    /// </summary>
    [SerializeField]
    private bool m_useTargetRange;

    /// <summary>
    /// On reflect, reverses the flight direction instead of aiming at the new target's aim
    /// transform.
    /// </summary>
    [SerializeField]
    private bool m_mirrorOnReflect;

    [SerializeField]
    private float m_range = 20;

    /// <summary>
    /// Used only when the effect source has no Controller; otherwise the Controller computes the
    /// speed.
    /// </summary>
    [SerializeField]
    private float m_speed = 50;

	[SerializeField]
	private bool m_disengageOnHit = true;

    [SerializeField]
    private bool m_canReflect = true;

    /// <summary>
    /// Set through Reflect. While set, this target always counts, aiming at it is exact, the range
    /// limit is ignored, and FindHitAlongPath accepts only it.
    /// </summary>
    private Targetable m_reflectTarget;
    private int m_collisionMask;
    private int m_actorLayer;
    /// <summary>
    /// The distance travelled since launch or since the last reflect.
    /// </summary>
    private float m_distance;
    private bool m_isReflected;
    private bool m_isExpiring;
    private bool m_permanent;
    /// <summary>
    /// Targetables already hit; IsTarget rejects them, so a projectile that keeps flying hits each
    /// of them only once.
    /// </summary>
    private List<Targetable> m_targets = new List<Targetable>();
    /// <summary>
    /// The physics material name of the impact collider, passed to the effect set on Expire; it
    /// stays empty when nothing set it.
    /// </summary>
    private string m_impactEffect = string.Empty;

    public float Speed
    {
        get { return m_speed; }
    }

    public bool IsReflected
    {
        get { return m_isReflected; }
    }

    public bool IsExpiring
    {
        get { return m_isExpiring; }
    }

    /// <summary>
    /// Write-only. When true, Update does nothing and Expire returns at once.
    /// </summary>
    public bool Permanent
    {
        set { m_permanent = value; }
    }

    protected override void Awake()
    {
        base.Awake();

        // Projectiles should hit walls/terrain.
        m_collisionMask = Targetable.TeamMaskToLayerMask(TeamType.All);
        // Masking with 31 keeps the shift count within 0 to 31.
        m_collisionMask |= (1 << (LayerMask.NameToLayer("Default") & 31));
        m_collisionMask |= (1 << (LayerMask.NameToLayer("Ground") & 31));
        m_collisionMask |= (1 << (LayerMask.NameToLayer("Actor") & 31));
        m_collisionMask |= (1 << (LayerMask.NameToLayer("Obstacle") & 31));

        m_actorLayer = LayerMask.NameToLayer("Actor");
    }

    private void Update()
    {
        if (m_permanent == true)
        {
            return;
        }

        if (m_isExpiring == true)
        {
            if (EffectUtils.IsAlive(this) == false &&
                EffectUtils.IsAudioAlive(this) == false)
            {
                Disengage();
            }
        }
        else
        {
            // The range is checked before moving, so the projectile can pass m_range by up to one
            // frame's step.
            if (m_reflectTarget == null && m_distance >= m_range)
            {
                ApplyEffects(new CombatTarget(Targetable, transform.position), transform);
                Expire();
                return;
            }

            if (m_reflectTarget != null || m_trackingSpeed > 0.0f)
            {
                // Falls back to the fixed target point when there is neither a reflect target nor
                // a target Targetable.
                Vector3 target = Target.Position;
                if(m_reflectTarget != null ||  Target.Targetable != null)
                {
                    target = m_reflectTarget != null ? m_reflectTarget.AimTransform.position : Target.Targetable.AimTransform.position;
                }

                Vector3 direction = (target - transform.position).normalized;
                Quaternion targetRotation = Quaternion.LookRotation(direction);
                if(m_reflectTarget != null)
                {
                    transform.rotation = targetRotation;
                }
                else
                {
                    // For example, with m_trackingSpeed 90 and a 0.02 s frame, the turn is at most
                    // 1.8° per frame.
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, m_trackingSpeed * Time.deltaTime);
                }
            }

            // The speed is fetched every frame, so a Controller can change it in mid-flight.
            float movementDistance = GetSpeed()*Time.deltaTime;
            if (movementDistance > 0.0f)
            {
                Hit hit;
                if (FindHitAlongPath(transform.position, transform.forward, out hit, movementDistance) == true)
                {
                    // Ignore the closest non-target.
                    Targetable targetable = TargetUtils.GetTargetable(hit.Collider);
                    if (targetable != null && IsTarget(targetable) == true)
                    {
                        if (m_canReflect == true)
                        {
                            // Reflect the projectile without hitting the original actor.
                            Actor actor = targetable.GetComponent<Actor>();
                            if (actor != null)
                            {
                                IActionReflect actionReflect = actor.GetRunningAction(typeof(IActionReflect)) as IActionReflect;
                                if (actionReflect != null && actionReflect.CanReflect(this) == true)
                                {
                                    actionReflect.OnReflect(this);

                                    // From here on IsTarget takes its reflected branch, which
                                    // accepts only the new Target, once.
                                    m_reflectTarget = null;
                                    m_isReflected = true;
                                    Target = new CombatTarget(actionReflect.GetReflectTarget(this));
                                    // The range resets, so the reflected flight gets the full
                                    // range again.
                                    m_distance = 0.0f;

                                    // Project the projectile to the point it collides with the reflect target.
                                    transform.position += transform.forward * hit.Distance;

                                    // Look at the hit object's aim pos before reflecting.
                                    if(m_mirrorOnReflect)
                                    {
                                        transform.forward = -transform.forward;
                                    }
                                    else
                                    {
                                        transform.LookAt(Target.Targetable.AimTransform);
                                    }
                                    // Returning means the reflecting actor receives no effects and
                                    // the projectile does not expire.
                                    return;
                                }
                            }
                        }

                        // We hit an actual target, so apply the effect to that.
                        ApplyEffects(new CombatTarget(targetable), transform);
                        // Recorded so IsTarget rejects this target for the rest of the flight.
                        m_targets.Add(targetable);
                    }
                    else
                    {
                        // Otherwise we hit a general obstacle, so apply the effect to that.
                        ApplyEffects(new CombatTarget(Targetable, transform.position), transform);
                    }

					// Check if we are disengaging on a hit
					if ( m_disengageOnHit == true )
					{
						CombatProxy proxy = hit.Collider.GetComponent<CombatProxy>();
						if(proxy != null)
						{
							proxy.TriggerImpactEffect(Model);
						}
				
						// Place the projectile at the point of contact.
						transform.position += transform.forward * hit.Distance;

                        if (hit.Collider != null && hit.Collider as TerrainCollider == null)
                        {
                            // Material names of instances carry the suffix " (Instance)", which is
                            // stripped before the name is used as the impact effect key.
                            m_impactEffect = hit.Collider.material.name.Replace(" (Instance)", string.Empty);
                        }

						// This will fire at the impact frame.
						Expire();
						return;
					}
				}
            
                // With no hit, or when the projectile keeps flying after a hit, it moves the full
                // step and adds it to the range count.
                transform.position += transform.forward * movementDistance;
                m_distance += movementDistance;
            }
        }
    }

    /// <summary>
    /// Predicts the seconds until this projectile reaches a_target, treating both as points in the
    /// XZ plane. Returns null when expiring, when it cannot reflect, when IsTarget fails, or when
    /// the sideways miss distance exceeds the two radii. For a target 10 away at 3° off the
    /// heading, perp is about 0.52; at speed 50 the result is about 0.2 s. A target behind gives a
    /// negative time.
    /// </summary>
    public float? TestForFutureHit(Targetable a_target)
    {
        if (m_isExpiring == false && m_canReflect == true && IsTarget(a_target) == true)
        {
            // Construct a ray to the target.
            Vector3 origin = transform.position;
            Vector3 target = a_target.transform.position;

            // We can assume that the projectile is spherical and is in the same XZ-plane as the target.
            Vector3 targetDirection = target - origin;
            targetDirection.y = 0;

            float dist = targetDirection.magnitude;
            float angle = Vector3.Angle(targetDirection.normalized, transform.forward);
            float perp = Mathf.Sin(angle * Mathf.Deg2Rad) * dist;

            // If the distance between the projectile and the forward direction is within the 
            // target and the projectile's radius then there will be an intersection.
            if (perp <= a_target.Radius + m_radius)
            {
                // Determine the distance along the projectile's path at which the intersection will 
                // occur and with how long.
                float parallel = Vector3.Dot(targetDirection, transform.forward);
                return parallel / GetSpeed();
            }
        }

        return null;
    }

    public void Reflect(Targetable a_target)
    {
        m_reflectTarget = a_target;
    }

    public void CancelReflect(Targetable a_target)
    {
        // Clears any reflect target; the argument is not used.
        m_reflectTarget = null;
    }

    protected override void OnEngage()
    {
        // Registered here and removed in Expire.
        CombatManager.Instance.AddProjectile(this);

        if (m_useTargetRange == true)
        {
            Vector3 origin = transform.position;
            Vector3 target = Target.Position;
            if (Target.Targetable != null)
            {
                target = Target.Targetable.AimTransform.position;
            }
            m_range = (target - origin).magnitude;
        }

        Collider overlap = null;

        // Potentially impact a touched collider.
        Collider[] touches = Physics.OverlapSphere(transform.position, Mathf.Max(0.1f, m_radius), m_collisionMask);

        foreach (Collider c in touches)
        {
            Targetable targetable = TargetUtils.GetTargetable(c);
            if (targetable == null && c.gameObject.layer == m_actorLayer)
            {
                // Projectiles should never hit live characters without explicitly 
                // being set as a target.
                continue;
            }

            if (targetable == null || IsTarget(targetable) == true)
            {
                // A targetable replaces a non-targetable; among several of the same kind, the last
                // one listed wins.
                if (overlap == null || targetable != null)
                {
                    overlap = c;
                }
            }
        }

        if (overlap != null)
        {
            Targetable targetable = TargetUtils.GetTargetable(overlap);
            if (targetable != null && IsTarget(targetable) == true)
            {
                // We hit an actual target, so apply the effect to that.
                ApplyEffects(new CombatTarget(targetable), transform);
                m_targets.Add(targetable);
            }
            else
            {
                // Otherwise we hit a general obstacle, so apply the effect to that.
                ApplyEffects(new CombatTarget(Targetable, transform.position), transform);
            }

            // Check if we are disengaging on a hit
			if ( m_disengageOnHit == true )
			{
                if (overlap != null)
                {
                    m_impactEffect = overlap.material.name.Replace(" (Instance)", string.Empty);
                }

				// Without m_disengageOnHit, the projectile flies on after applying effects to the
				// overlapped collider.
				Expire();
			}
		}
    }

    protected override void OnDisengage()
    {
        m_targets.Clear();
    }

    /// <summary>
    /// A reflect target is always hit. After a reflect, only the new Target counts, once, which
    /// also bypasses the ducking check.
    /// </summary>
    private bool IsTarget(Targetable a_target)
    {
        if (a_target == m_reflectTarget)
        {
            // Always include a reflect target.
            return true;
        }
        // After a reflect, team rules, the ducking check and m_targets are all bypassed, except
        // for the single new Target.
        if(m_isReflected == true)
        {
            if(a_target == Target.Targetable && m_targets.Contains(a_target) == false)
            {
                return true;
            }
            return false;
        }
        if (m_targets.Contains(a_target) == true)
        {
            // Already hit this target.
            return false;
        }
        Actor actor = a_target.GetComponent<Actor>();
        if (actor != null)
        {
            ActionDodge action = actor.GetRunningAction<ActionDodge>();
            if (action != null && action.IsDucking == true)
            {
                // Duck through the actor.
                return false;
            }
        }
        // The base rules apply only when none of the checks above decided.
        return base.IsTarget(a_target);
    }

    /// <summary>
    /// Works like a sweep plus an overlap test. With no reflect target, a collider without a
    /// Targetable passes the first test because both are null, so walls still block. While a
    /// reflect target is set, only colliders of that target are accepted, so walls are ignored. An
    /// accepted overlap replaces the sweep result with Distance 0, and the last such overlap wins.
    /// </summary>
    private bool FindHitAlongPath(Vector3 a_position, Vector3 a_direction, out Hit a_hit, float a_distance)
    {
        a_hit = new Hit();

        RaycastHit[] hits;
        if (m_radius > 0.0f)
        {
            hits = Physics.SphereCastAll(a_position, m_radius, a_direction, a_distance, m_collisionMask);
        }
        else
        {
            hits = Physics.RaycastAll(a_position, a_direction, a_distance, m_collisionMask);
        }

        for (int i = 0; i < hits.Length; ++i)
        {
            RaycastHit hit = hits[i];

            Targetable targetable = TargetUtils.GetTargetable(hit.collider);
            if (targetable == null && hit.collider.gameObject.layer == m_actorLayer)
            {
                // Projectiles should never hit live characters without explicitly 
                // being set as a target.
                continue;
            }

            if (targetable == m_reflectTarget || (m_reflectTarget == null && IsTarget(targetable)))
            {
                if (a_hit.Collider == null || hit.distance < a_hit.Distance)
                {
                    a_hit = new Hit { Collider = hit.collider, Distance = hit.distance };
                }
            }
        }

        Collider[] touches = Physics.OverlapSphere(transform.position, Mathf.Max(0.1f, m_radius), m_collisionMask);

        foreach (Collider c in touches)
        {
            Targetable targetable = TargetUtils.GetTargetable(c);
            if (targetable == null && c.gameObject.layer == m_actorLayer)
            {
                // Projectiles should never hit live characters without explicitly 
                // being set as a target.
                continue;
            }

            if (targetable == m_reflectTarget || (m_reflectTarget == null && IsTarget(targetable)))
            {
                a_hit = new Hit { Collider = c };
            }
        }
        return (a_hit.Collider != null);
    }

    /// <summary>
    /// Public so other code can end the flight. It does nothing on a permanent projectile.
    /// </summary>
    public void Expire()
    {
        if (m_permanent == true)
        {
            return;
        }

        m_isExpiring = true;

        EffectUtils.Stop(this);
        TriggerStopEffect();

        if (m_effectSet)
        {
            m_effectSet.Trigger(m_impactEffect, m_model);
        }

        CombatManager.Instance.RemoveProjectile(this);
    }

    /// <summary>
    /// Both the per-frame movement and TestForFutureHit use this speed.
    /// </summary>
    private float GetSpeed()
    {
        Controller source = Effect.Source.GetComponent<Controller>();
        if (source != null)
        {
            return source.CalculateProjectileSpeed(this);
        }

        return m_speed;
    }
}
