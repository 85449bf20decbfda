/*
 * Fires a hitscan ray for a combat proxy. OnPostEngage raycasts forward up to m_length and applies
 * effects either to the Targetable it hit or to a point target at the proxy's own position. It
 * then shortens m_length to the hit distance, and the field keeps that shortened value. Every
 * m_tracerInterval-th engagement spawns a tracer line, which Update fades over m_tracerLife
 * seconds before destroying it and disengaging. When no tracer exists, the proxy disengages on the
 * first Update.
 */
using UnityEngine;

public class CombatProxyRay : CombatProxy
{
	[SerializeField]
	private float m_length = 20.0f;

	[SerializeField]
	private int m_tracerInterval = 5;

	[SerializeField]
	private LineRenderer m_tracerPrefab;

	[SerializeField]
	private float m_tracerLife = 0.1f;

	[SerializeField]
	private Color m_tracerStartColor = Color.white;

	[SerializeField]
	private Color m_tracerEndColor = Color.white;

	[SerializeField]
	private float m_tracerLength;

	private LineRenderer m_tracer;

	private float m_tracerLifeRemaining;

	private int m_collisionMask;

	protected override void Awake()
	{
		base.Awake();
		m_collisionMask = Targetable.TeamMaskToLayerMask(TeamType.All);
		// The & 31 keeps the shift amount between 0 and 31. A name that NameToLayer cannot find
		// returns -1, and -1 & 31 gives bit 31.
		m_collisionMask |= 1 << (LayerMask.NameToLayer("Default") & 31);
		m_collisionMask |= 1 << (LayerMask.NameToLayer("Ground") & 31);
		m_collisionMask |= 1 << (LayerMask.NameToLayer("Actor") & 31);
		m_collisionMask |= 1 << (LayerMask.NameToLayer("Obstacle") & 31);
	}

	private void Update()
	{
		if (m_tracer != null)
		{
			// The early return keeps the proxy engaged for as long as the tracer is still fading.
			if (m_tracerLifeRemaining > 0)
			{
				m_tracerLifeRemaining = Mathf.Max(0, m_tracerLifeRemaining - Time.deltaTime);
				UpdateTracer();
				return;
			}
			else
			{
				Object.Destroy(m_tracer.gameObject);
				m_tracer = null;
			}
		}
		Disengage();
	}

	protected override void OnEngage()
	{
		// With an interval of 5, engagements whose Index is 0, 5, 10 and so on get a tracer; an
		// interval of 0 or less turns tracers off.
		if (m_tracerInterval > 0 && Index % m_tracerInterval == 0)
		{
			m_tracer = Object.Instantiate(m_tracerPrefab, base.transform.position, base.transform.rotation) as LineRenderer;
			// The tracer is spawned at the proxy's position and rotation, so local forward points
			// along the ray and UpdateTracer only needs distances.
			m_tracer.useWorldSpace = false;
			m_tracerLifeRemaining = m_tracerLife;
			UpdateTracer();
		}
	}

	protected override void OnPostEngage()
	{
		RaycastHit hitInfo;
		if (Physics.Raycast(base.transform.position, base.transform.forward, out hitInfo, m_length, m_collisionMask))
		{
			Targetable targetable = TargetUtils.GetTargetable(hitInfo.collider);
			if (targetable != null && IsTarget(targetable))
			{
				ApplyEffects(new CombatTarget(targetable), base.transform);
			}
			else
			{
				ApplyEffects(new CombatTarget(this.Targetable, base.transform.position), base.transform);
			}
			m_length = hitInfo.distance;
		}
	}

	private void UpdateTracer()
	{
		// Example with m_tracerLife 0.1, 0.05 seconds remaining and m_length 20: fraction 0.5,
		// tail 10, and head 12 when m_tracerLength is 2. When m_tracerLength is 0, the head is
		// m_length minus the tail, so the line shrinks from both ends until it vanishes at
		// fraction 0.5.
		float lifeFraction = m_tracerLifeRemaining / m_tracerLife;
		float tailDistance = (1.0f - lifeFraction) * m_length;
		float headDistance = tailDistance + m_tracerLength;
		if (m_tracerLength == 0)
		{
			headDistance = m_length - tailDistance;
		}
		m_tracer.SetPosition(0, Vector3.forward * tailDistance);
		m_tracer.SetPosition(1, Vector3.forward * headDistance);
		// Both ends take the remaining life fraction as alpha, which fades the line out linearly.
		m_tracerStartColor.a = (m_tracerEndColor.a = lifeFraction);
		m_tracer.SetColors(m_tracerStartColor, m_tracerEndColor);
	}
}
