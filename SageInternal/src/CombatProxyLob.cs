/*
 * Flies a gravity-driven lob toward the target. OnEngage solves the ballistic launch angle that
 * reaches the target's ground distance and height at the fixed speed m_speed, preferring the
 * solution nearest m_idealAngle. Each Update adds gravity to the stored velocity and sweeps that
 * frame's movement through FindHitAlongPath. It applies effects at most once per collider, and
 * with m_disengageOnHit set it snaps to the contact point and calls Expire. Once expiring it stops
 * moving and waits for its effects and audio to finish before calling Disengage.
 */
using System.Collections.Generic;
using UnityEngine;


public class CombatProxyLob : CombatProxy
{
    /// <summary>
    /// Holds the accepted collider nearest along a sweep; Distance stays zero when FindHitAlongPath
    /// takes the result from its overlap test.
    /// </summary>
    private struct Hit
    {
        public Collider Collider;
        public float Distance;
    }

	[SerializeField]
	private float m_speed = 10.0f;

	[SerializeField]
	private float m_idealAngle = 45.0f;

    [SerializeField]
    private float m_radius;

	[SerializeField]
	private bool m_disengageOnHit = true;
    
    /// <summary>
    /// World-space velocity: set by OnEngage and integrated with gravity in every non-expiring
    /// Update.
    /// </summary>
    private Vector3 m_velocity;
    private int m_collisionMask;
    private int m_actorLayer;
    private bool m_isExpiring;
    /// <summary>
    /// Holds the colliders already processed in this flight, so a lob that keeps flying
    /// (m_disengageOnHit false) applies no effects twice to one collider.
    /// </summary>
    private readonly HashSet<Collider> m_hitColliders = new HashSet<Collider>();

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

        // Cached so FindHitAlongPath can skip colliders on this layer that have no Targetable.
        m_actorLayer = LayerMask.NameToLayer("Actor");
    }

    private void Update()
    {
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
            // Velocity is updated before it is used, so this frame's step already includes this
            // frame's gravity. With gravity (0, -9.81, 0) and a 0.02 s frame, vertical speed drops
            // by about 0.196 per frame.
            m_velocity += Physics.gravity * Time.deltaTime;

            Vector3 movement = m_velocity * Time.deltaTime;
            float distance = movement.magnitude;

            // A zero step (for example deltaTime 0) would give a zero direction, so movement and
            // rotation are skipped.
            if (distance > 0.0f)
            {
                Vector3 direction = movement.normalized;

                Hit hit;
                if (FindHitAlongPath(transform.position, direction, out hit, distance) == true)
                {
                    // Ignore the closest non-target.
                    Targetable targetable = TargetUtils.GetTargetable(hit.Collider);
                    // Add returns false for a collider hit earlier, so no effects are applied
                    // again, but the disengage handling below still runs.
                    bool isNewHit = m_hitColliders.Add(hit.Collider);
                    if (isNewHit && targetable != null && IsTarget(targetable) == true)
                    {
                        // We hit an actual target, so apply the effect to that.
                        ApplyEffects(new CombatTarget(targetable), transform);
                    }
                    else if (isNewHit)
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
						transform.position += direction * hit.Distance;

						// This will fire at the impact frame.
						Expire();
						// Returning skips the normal step, so the lob stays at the contact point.
						return;
					}
				}
            
                // With no hit, or when the lob does not disengage on a hit, it moves the full step
                // and faces along its velocity.
                transform.position += movement;
                transform.rotation = Quaternion.LookRotation(direction);
            }
        }
    }

    protected override void OnEngage()
    {
        // Cleared so an engage starts with no colliders marked as hit.
        m_hitColliders.Clear();
        Vector3 pos = transform.position;
        Vector3 targetPos = Target.Position;
        // When the target has a Targetable, its transform position replaces the target point.
        if (Target.Targetable != null)
        {
            targetPos = Target.Targetable.transform.position;
        }

        Vector3 toTarget = targetPos - pos;

        // Calculate distance along the ground to see how high of a trajectory is required.
        Vector3 groundDir = toTarget;
        groundDir.y = 0.0f;
        float groundDist = groundDir.magnitude;
        float targetHeightDiff = toTarget.y;

        float vel = m_speed;
        float gravity = Physics.gravity.magnitude;
        float vel2 = vel * vel;
        // This is the discriminant of the launch-angle formula tan θ = (v² ± √(v⁴ − g(g·x² +
        // 2·y·v²))) / (g·x). A negative value means the target is out of reach at this speed, and
        // both angles become NaN. For v=10, g=9.81, x=5, y=2: the value is about 3670, so the
        // angles are about 73.0° and 38.8°.
        float discriminant = (vel2 * vel2) - gravity * (gravity * (groundDist * groundDist) + 2 * targetHeightDiff * vel2);

        // A ground distance of zero makes this zero, and the divisions below yield infinity or
        // NaN.
        float denominator = gravity * groundDist;
        float angle1 = Mathf.Atan((vel2 + Mathf.Sqrt(discriminant)) / denominator);
        float angle2 = Mathf.Atan((vel2 - Mathf.Sqrt(discriminant)) / denominator);

        // Going to convert these to degrees now to compare to a reasonable arc.
        float angleDeg1 = angle1 * Mathf.Rad2Deg;
        float angleDeg2 = angle2 * Mathf.Rad2Deg;

        float angleDeg = angleDeg1;
        // In the example above, |45−38.8| is less than |45−73.0|, so 38.8° is chosen. On level
        // ground with an ideal of 45 the two distances tie, and the strict comparison keeps the
        // higher angle.
        if (float.IsNaN(angleDeg1) || Mathf.Abs(m_idealAngle - angleDeg2) < Mathf.Abs(m_idealAngle - angleDeg1))
        {
            angleDeg = angleDeg2;
        }

        // If it still turns out to be NaN, then use 45 as a sensible default.
        if (float.IsNaN(angleDeg))
        {
                // 45° gives the longest reach on level ground, so it stands in when no exact
                // solution exists.
                angleDeg = 45.0f;
        }

        // A negative X rotation pitches the flat ground direction upward by angleDeg.
        Quaternion rotation = Quaternion.LookRotation(groundDir.normalized) * Quaternion.Euler(-angleDeg, 0, 0);
        Vector3 dir = rotation * Vector3.forward;

        // The launch speed is always m_speed; only the direction varies with the target.
        m_velocity = dir * m_speed;
        transform.rotation = Quaternion.LookRotation(dir);
    }

    /// <summary>
    /// Sweeps a sphere, or a ray when m_radius is zero or less, along the step and keeps the
    /// nearest accepted hit. Non-targetables such as walls always count, and targetables count only
    /// when IsTarget passes. It then tests an overlap sphere at the current position: any accepted
    /// overlap replaces the sweep result with Distance 0, and the last such overlap wins.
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

            if (targetable == null || IsTarget(targetable) == true)
            {
                if (a_hit.Collider == null || hit.distance < a_hit.Distance)
                {
                    a_hit = new Hit { Collider = hit.collider, Distance = hit.distance };
                }
            }
        }

        // The radius has a minimum of 0.1, so a raycast-only lob still catches colliders it is
        // already touching.
        Collider[] touches = Physics.OverlapSphere(transform.position, Mathf.Max(0.1f, m_radius), m_collisionMask);

        foreach (Collider touch in touches)
        {
            Targetable targetable = TargetUtils.GetTargetable(touch);
            if (targetable == null && touch.gameObject.layer == m_actorLayer)
            {
                // Projectiles should never hit live characters without explicitly 
                // being set as a target.
                continue;
            }

            if (targetable == null || IsTarget(targetable) == true)
            {
                a_hit = new Hit { Collider = touch };
            }
        }
        return (a_hit.Collider != null);
    }

    /// <summary>
    /// Only flags expiry and stops effects; Update calls Disengage later, once effects and audio
    /// are no longer alive.
    /// </summary>
    private void Expire()
    {
        m_isExpiring = true;

        EffectUtils.Stop(this);
        TriggerStopEffect();
    }
}
