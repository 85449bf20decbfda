/*
 * Represents something that can be targeted in combat. It carries a team, a radius and an aim
 * point, and registers itself with CombatManager while enabled. It answers questions about
 * relationship, distance, angle and line of sight to other targets. A team change also moves its
 * TargetableShape collider to the layer named after the team, which lets EnumerateWithinCast turn
 * a team mask into a physics layer mask by shifting it. The Enumerate methods share one result
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Targetable : MonoBehaviour
{
	[SerializeField]
	private float m_radius = 1.0f;
	[SerializeField]
	private TeamType m_team;
	[SerializeField]
	private bool m_hidden = false;
	[SerializeField]
	private TargetableShape m_shape;
	[SerializeField]
	private Transform m_aimTransform;
	[SerializeField]
	private bool m_useRadiusInCombat;

	/// <summary>
	/// Runtime team, seeded from m_team in Awake; m_team itself stays as InitialTeam.
	/// </summary>
	private TeamType m_currentTeam;
	private int m_losLayerMask = 0;

	/// <summary>
	/// Fetched with GetComponent on every read, so it is null when the object has no Destroyable.
	/// </summary>
	public Destroyable Destroyable
	{
		get
		{
			return GetComponent<Destroyable>();
		}
	}

	public Transform AimTransform
	{
		get { return m_aimTransform != null ? m_aimTransform : transform; }
	}

	public TargetableShape Shape
	{
		get { return m_shape; }
	}

    public float Radius
    {
        get { return m_radius; }
    }

	public bool UseRadiusInCombat
	{
		get { return m_useRadiusInCombat; }
	}

	public bool Hidden
	{
		get 
		{ 
			return m_hidden; 
		}
		set 
		{ 
			m_hidden = true; 
			m_radius = 0.0f; 
		}
	}

	public TeamType Team
	{
		get 
		{
			return m_currentTeam;
		}
		set 
		{
			m_currentTeam = value;
			if (m_shape != null)
			{
				m_shape.gameObject.layer = LayerMask.NameToLayer(m_currentTeam.ToString());
			}
		}
	}

	public TeamType InitialTeam
	{
		get { return m_team; }
		set { m_team = value; }
	}

	public int LOSLayerMask
	{
		get { return m_losLayerMask; }
	}

	/// <summary>
	/// Requires a Destroyable on the same object.
	/// </summary>
	public bool IsSelectable
	{
		get { return !Destroyable.IsDead; }
	}

	void Awake()
	{
		m_currentTeam = m_team;

		// Only the Default layer bit is set, so line-of-sight linecasts consider only colliders on
		// that layer; masking with 31 keeps the shift within an int's 32 bits.
		m_losLayerMask |= (1 << (LayerMask.NameToLayer("Default") & 31));
	}

	/// <summary>
	/// Registration follows the enable state, and the shape's object is toggled with it so a
	/// disabled target leaves no active shape collider.
	/// </summary>
	void OnEnable()
	{
		if (CombatManager.Instance)
		{
			CombatManager.Instance.AddTarget(this);
		}

		if (m_shape)
		{
			m_shape.gameObject.SetActive(true);
		}
	}

	void OnDisable()
	{
		if (m_shape)
		{
			m_shape.gameObject.SetActive(false);
		}

		if (CombatManager.Instance)
		{
		CombatManager.Instance.RemoveTarget(this);
		}
	}

	void Start()
	{
		// Re-applied through the setter so the shape layer gets set; Awake assigned only the
		// field.
		Team = m_team;

		if (m_shape != null)
		{
			m_shape.targetable = this;
		}
	}

	/// <summary>
	/// Team flag bit 0 maps to physics layer 11, bit 1 to layer 12, and so on; for example 2
	/// becomes 2 &lt;&lt; 11 = 4096.
	/// </summary>
	public static int TeamMaskToLayerMask(TeamType teamMask)
	{
		return ((int)teamMask << 11);
	}
	
	public static int TeamMaskToLayerMask(int teamMask)
	{
		return teamMask << 11;
	}

	public RelationshipType GetRelationship(Targetable a_target)
	{
		// Checks run in the order Self, Enemy, Neutral; anything that passes none of them is
		// reported as Ally.
		if (a_target == this)
		{
			return RelationshipType.Self;
		}

		if (IsEnemy(a_target))
		{
			return RelationshipType.Enemy;
		}

		if (IsNeutral(a_target))
		{
			return RelationshipType.Neutral;
		}

		return RelationshipType.Ally;
	}

	public TeamType GetOppositeTeam()
	{
		switch (m_currentTeam)
		{
			case TeamType.Enemy:
				return TeamType.Player;
            case TeamType.Player:
                return TeamType.Enemy;
			default:
				return TeamType.None;
		}
	}

	/// <summary>
	/// Unlike GetOpposingTeams, Player and Enemy do not count Neutral here; Neutral counts both
	/// Player and Enemy in either method.
	/// </summary>
	public TeamType GetEnemyTeams()
	{
		switch (m_currentTeam)
		{
            case TeamType.Enemy:
                return TeamType.Player;
            case TeamType.Player:
                return TeamType.Enemy;
			case TeamType.Neutral:
				return TeamType.Enemy | TeamType.Player;
			default:
				return TeamType.None;
		}
	}

	public TeamType GetOpposingTeams()
	{
		switch (m_currentTeam)
		{
                case TeamType.Enemy:
                    return TeamType.Player | TeamType.Neutral;
                case TeamType.Player:
                    return TeamType.Enemy | TeamType.Neutral;
			case TeamType.Neutral:
				return TeamType.Enemy | TeamType.Player;
			default:
				return TeamType.None;
		}
	}

	public bool IsEnemy(Targetable other)
	{
		// True when every bit of the other's team lies inside this target's enemy mask; Player
		// checking Enemy gives (Enemy & Enemy) == Enemy, so true.
		return (other.m_currentTeam & GetEnemyTeams()) == other.m_currentTeam;
	}

	public bool IsNeutral(Targetable other)
	{
		return other.m_currentTeam == TeamType.Neutral;
	}

	public bool IsAlly(Targetable other)
	{
		return other.m_currentTeam == m_currentTeam;
	}

	public bool CanAttack(Targetable other)
	{
		// Requires a different, enabled, active, visible target with a living Destroyable, on an
		// enemy, neutral or None team.
		return other != this &&
			other && other.enabled && other.gameObject.activeSelf &&
			!other.Hidden &&
			other.Destroyable && !other.Destroyable.IsDead &&
			(IsEnemy(other) || IsNeutral(other) || other.m_currentTeam == TeamType.None);
	}

	/// <summary>
	/// Distance on the ground plane, ignoring height, minus the other's radius when it opts in;
	/// points 5 apart with radius 1 give 4, and overlapping targets can go negative.
	/// </summary>
	public float Distance(Targetable a_other)
	{
		var p0 = transform.position;
		var p1 = a_other.transform.position;

		var v0 = new Vector2(p0.x, p0.z);
		var v1 = new Vector2(p1.x, p1.z);

		float distance = Vector2.Distance(v0, v1);
		if (a_other.UseRadiusInCombat)
		{
			distance -= a_other.Radius;
		}

		return distance;
	}

	public float Angle(Targetable a_other)
	{
		return Angle(a_other, AimTransform.forward);
	}

	/// <summary>
	/// Returns degrees from 0 to 180 between a_forward and the flattened direction to the other;
	/// a_forward is not flattened.
	/// </summary>
	public float Angle(Targetable a_other, Vector3 a_forward)
	{
		var p0 = transform.position;
		var p1 = a_other.transform.position;

		var v0 = new Vector3(p0.x, 0.0f, p0.z);
		var v1 = new Vector3(p1.x, 0.0f, p1.z);

		var delta = (v1 - v0).normalized;

		return Vector3.Angle(a_forward, delta);
	}

	/// <summary>
	/// Delegates to LOSManager and reports no line of sight when no manager exists.
	/// </summary>
	public bool LOS(Targetable a_target)
	{
		LOSManager losManager = LOSManager.Instance;
		return losManager != null && losManager.Check(this, a_target);
	}

	public bool CheckLOS(Targetable a_target)
	{
		// Linecasts between the two aim points. A clear path counts as visible. So does a first
		// hit whose transform is related by parenthood to the target, or is under this object.
		var sourcePosition = AimTransform.position;
		var targetPosition = a_target.AimTransform.position;

		var raycastHit = new RaycastHit();
		if (Physics.Linecast(sourcePosition, targetPosition, out raycastHit, LOSLayerMask))
		{
			var hitTransform = raycastHit.collider.transform;

			if (ObjectUtils.HasParent(hitTransform, a_target.transform) || 
				ObjectUtils.HasParent(a_target.transform, hitTransform) ||
				ObjectUtils.HasParent(hitTransform, transform))
			{
				return true;
			}
		}

		else
		{
			return true;
		}

        return false;
	}

	/// <summary>
	/// Shared buffer returned by every Enumerate call: results stay valid only until the next call
	/// on this target, so callers must copy them to keep them.
	/// </summary>
	private List<Targetable> m_targetsQuery = new List<Targetable>();
	public List<Targetable> EnumerateAll(TeamType a_teamMask)
	{
		m_targetsQuery.Clear();

		List<Targetable> targets = CombatManager.Instance.Targets;
		foreach (Targetable target in targets)
		{
			if (target != null && target != this && ((target.Team & a_teamMask) != 0))
			{
				m_targetsQuery.Add(target);
			}
		}

		return m_targetsQuery;
	}

	public List<Targetable> EnumerateWithinRadius(float a_radius, TeamType a_teamMask)
	{
		m_targetsQuery.Clear();

		List<Targetable> targets = CombatManager.Instance.Targets;
		foreach (Targetable target in targets)
		{
			if (target != null && target != this && ((target.Team & a_teamMask) != 0) && Distance(target) <= a_radius)
			{
				m_targetsQuery.Add(target);
			}
		}

		return m_targetsQuery;
	}

	public List<Targetable> EnumerateWithinRadiusLOS(float a_radius, TeamType a_teamMask)
	{
		m_targetsQuery.Clear();
		
		List<Targetable> targets = CombatManager.Instance.Targets;
		foreach (Targetable target in targets)
		{
			if (target != null && target != this && ((target.Team & a_teamMask) != 0) && Distance(target) <= a_radius && LOS(target))
			{
				m_targetsQuery.Add(target);
			}
		}
		
		return m_targetsQuery;
	}

	/// <summary>
	/// With a positive radius and height, sweeps an upright capsule from the feet along
	/// a_direction; otherwise casts a ray from the aim point. Only colliders that carry a
	/// TargetableShape with a Targetable other than this one are collected.
	/// </summary>
	public List<Targetable> EnumerateWithinCast(Vector3 a_direction, float a_length, float a_radius, float a_height, TeamType a_teamMask)
	{
		m_targetsQuery.Clear();

		RaycastHit[] hits = null;

		if (a_radius > 0.0f && a_height > 0.0f)
		{
			var start = transform.position;
			var end = start + Vector3.up * a_height;
			hits = Physics.CapsuleCastAll(start, end, a_radius, a_direction, a_length, TeamMaskToLayerMask(a_teamMask));
		}

		else
		{ 
			hits = Physics.RaycastAll(AimTransform.position, a_direction, a_length, TeamMaskToLayerMask(a_teamMask));
		}

		if (hits != null)
		{
			foreach (RaycastHit hit in hits)
			{
				Collider collider = hit.collider;
				if (collider != null)
				{
					TargetableShape shape = collider.GetComponent<TargetableShape>();
					if (shape != null)
					{
						Targetable target = shape.targetable;
						if (target != null && target != this)
						{
							m_targetsQuery.Add(target);
						}
					}
				}
			}
		}

		return m_targetsQuery;
	}
}
