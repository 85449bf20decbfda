/*
 * Coordinates enemy AI around each targetable they fight. AI register per target with AddCombatant
 * and RemoveCombatant. Each frame, Update sorts every target's registered AI that have line of
 * sight into three groups: an inner melee ring, an outer melee ring and a ranged group. It then
 * picks at most one melee and one ranged attacker per target once the cooldown has passed and the
 * target is not countering. AI read their group and attack permission through the IsCombatant and
 * CanCombatant queries. They report ended attacks through the OnCombatant callbacks, which free
 * the slot and may restart the cooldown.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIManager : MonoBehaviour
{
    #region Static variables 
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null before the manager wakes and
    /// after it is destroyed; a later manager's Awake replaces it.
    /// </summary>
    static AIManager m_instance;
    #endregion

	#region Public variables
	public static AIManager Instance
	{
		get
		{
			return m_instance;
		}
	}

	public float TargetRadius
	{
		get
		{
			return m_targetRadius;
		}
	}

	public float InnerRadius
	{
		get
		{
			return m_innerRadius;
		}
	}

	public float OuterRadius
	{
		get
		{
			return m_outerRadius;
		}
	}

	public float RangedRadius
	{
		get
		{
			return m_rangedRadius;
		}
	}
	#endregion

	#region Serialized private variables
	/// <summary>
	/// Cap on melee AI kept in a target's inner ring per update; CanCombatantBeInInnerCircle also
	/// measures free space for ranged AI against it.
	/// </summary>
	[SerializeField]
	int m_aiAllowedInInnerCircle = 3;

	[SerializeField]
	float m_targetRadius = 2.0f;

	/// <summary>
	/// Melee AI with line of sight closer than this to the target start the update in the inner
	/// ring; all others go to the outer ring.
	/// </summary>
	[SerializeField]
	float m_innerRadius = 4.0f;

	/// <summary>
	/// In this class the outer and ranged radii are only drawn as gizmos and exposed as properties;
	/// group membership never tests them.
	/// </summary>
	[SerializeField]
	float m_outerRadius = 10.0f;

	[SerializeField]
	float m_rangedRadius = 15.0f;

	/// <summary>
	/// Seconds that must pass after the last completed attack before a new attacker of that mode
	/// may be picked; the ranged value works the same way.
	/// </summary>
	[SerializeField]
	float m_timeBetweenMeleeAttacks = 1.0f;

	[SerializeField]
	float m_timeBetweenRangedAttacks = 1.0f;
	#endregion

	#region Private variables
	/// <summary>
	/// One Target record per targetable that has registered AI; created on the first AddCombatant
	/// and dropped when RemoveCombatant removes the last AI.
	/// </summary>
	Dictionary<Targetable, Target> m_targets = new Dictionary<Targetable, Target>();
	/// <summary>
	/// Scratch lists reused by UpdateTarget for every target, first for the new group assignment
	/// and then for attacker candidates; they are emptied before the next target.
	/// </summary>
	List<AIController> m_workingInnerCircle = new List<AIController>();
	List<AIController> m_workingOuterCircle = new List<AIController>();
	List<AIController> m_workingRanged = new List<AIController>();
	#endregion

	#region Unity methods
	void Awake()
	{
		m_instance = this;
	}

	void OnDestroy()
	{
		m_instance = null;
	}

	void Update()
	{
		UpdateTargets();
	}

	/// <summary>
	/// Draws each target's inner, outer and ranged radii in green, yellow and cyan, with a box
	/// above each AI in the matching group from the last update.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.matrix = Matrix4x4.identity;

		foreach ( Target target in m_targets.Values )
		{
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere( target.Targetable.transform.position, m_innerRadius );

			for ( int i = 0; i < target.MeleeInner.Count; ++i )
			{
				AIController ai = target.MeleeInner[ i ];
				Gizmos.DrawWireCube( ai.transform.position + Vector3.up, new Vector3( 1.0f, 2.0f, 1.0f ) );
			}

			Gizmos.color = Color.yellow;
			Gizmos.DrawWireSphere( target.Targetable.transform.position, m_outerRadius );

			for ( int i = 0; i < target.MeleeOuter.Count; ++i )
			{
				AIController ai = target.MeleeOuter[ i ];
				Gizmos.DrawWireCube( ai.transform.position + Vector3.up, new Vector3( 1.0f, 2.0f, 1.0f ) );
			}

			Gizmos.color = Color.cyan;
			Gizmos.DrawWireSphere( target.Targetable.transform.position, m_rangedRadius );

			for ( int i = 0; i < target.Ranged.Count; ++i )
			{
				AIController ai = target.Ranged[ i ];
				Gizmos.DrawWireCube( ai.transform.position + Vector3.up, new Vector3( 1.0f, 2.0f, 1.0f ) );
			}
		}
	}
	#endregion

	#region Public methods
	/// <summary>
	/// Creates the Target record on first use; duplicates are not checked, so a repeated call adds
	/// the same AI to the AI list again.
	/// </summary>
	public void AddCombatant( Targetable a_target, AIController a_ai )
	{
		Target target;

		if ( !m_targets.TryGetValue( a_target, out target ) )
		{
			target = new Target();
			target.Targetable = a_target;
			m_targets.Add( a_target, target );
		}

		target.AI.Add( a_ai );
	}

	/// <summary>
	/// Freeing an attacker's slot here makes it the last attacker, which the next selection skips.
	/// When no AI remain, the record is dropped along with its cooldown times.
	/// </summary>
	public void RemoveCombatant( Targetable a_target, AIController a_ai )
	{
		Target target;

		if ( m_targets.TryGetValue( a_target, out target ) )
		{
			target.AI.Remove( a_ai );

			if ( target.AI.Count > 0 )
			{
				if ( target.MeleeAttacker == a_ai )
				{
					target.LastMeleeAttacker = target.MeleeAttacker;
					target.MeleeAttacker = null;
				}

				if ( target.RangedAttacker == a_ai )
				{
					target.LastRangedAttacker = target.RangedAttacker;
					target.RangedAttacker = null;
				}
			}
			else
			{
				m_targets.Remove( a_target );
			}
		}
	}

	/// <summary>
	/// Only the current melee attacker's call has effect. The slot is always freed, but the
	/// cooldown clock restarts only when a_completed is true, so an aborted attack does not delay
	/// the next attacker.
	/// </summary>
	public void OnCombatantMeleeAttack( Targetable a_target, AIController a_ai, bool a_completed )
	{
		Target target;

		if ( m_targets.TryGetValue( a_target, out target ) )
		{
			if ( target.MeleeAttacker == a_ai )
			{
				target.LastMeleeAttacker = target.MeleeAttacker;
				target.MeleeAttacker = null;

				if ( a_completed )
				{
					target.LastMeleeAttackTime = Time.time;
				}
			}
		}
	}

	/// <summary>
	/// Ranged counterpart of OnCombatantMeleeAttack, with the same rules for the ranged slot and
	/// cooldown.
	/// </summary>
	public void OnCombatantRangedAttack( Targetable a_target, AIController a_ai, bool a_completed )
	{
		Target target;

		if ( m_targets.TryGetValue( a_target, out target ) )
		{
			if ( target.RangedAttacker == a_ai )
			{
				target.LastRangedAttacker = target.RangedAttacker;
				target.RangedAttacker = null;

				if ( a_completed )
				{
					target.LastRangedAttackTime = Time.time;
				}
			}
		}
	}

	/// <summary>
	/// The group queries read the lists built by the last UpdateTarget, so an AI registered this
	/// frame reports false until the next Update.
	/// </summary>
	public bool IsCombatantInMeleeInner( Targetable a_target, AIController a_ai )
	{
		Target target;

		if ( m_targets.TryGetValue( a_target, out target ) )
		{
			return target.MeleeInner.Contains( a_ai );
		}

		return false;
	}

	public bool IsCombatantInMeleeOuter( Targetable a_target, AIController a_ai )
	{
		Target target;

		if ( m_targets.TryGetValue( a_target, out target ) )
		{
			return target.MeleeOuter.Contains( a_ai );
		}

		return false;
	}

	public bool IsCombatantInRanged( Targetable a_target, AIController a_ai )
	{
		Target target;

		if ( m_targets.TryGetValue( a_target, out target ) )
		{
			return target.Ranged.Contains( a_ai );
		}

		return false;
	}

	/// <summary>
	/// True when the AI holds its mode's attacker slot; an unknown target gives false, and a Mode
	/// other than Melee or Ranged throws NotSupportedException.
	/// </summary>
	public bool IsCombatantLookingToAttack( Targetable a_target, AIController a_ai )
	{
		Target target;

		if ( m_targets.TryGetValue( a_target, out target ) )
		{
			switch ( a_ai.Mode )
			{
				case AIMode.Melee:
				{
					return target.MeleeAttacker == a_ai;
				}
				case AIMode.Ranged:
				{
					return target.RangedAttacker == a_ai;
				}
				default:
				{
					throw new System.NotSupportedException();
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Holding the slot is not enough, since CanAttack also checks the other mode's attacker and
	/// ally projectiles; with no Target record the answer is true.
	/// </summary>
	public bool CanCombatantAttack( Targetable a_target, AIController a_ai )
	{
		Target target;

		if ( m_targets.TryGetValue( a_target, out target ) )
		{
			switch ( a_ai.Mode )
			{
				case AIMode.Melee:
				{
					return CanAttack( a_ai, target.MeleeAttacker, target.RangedAttacker );
				}
				case AIMode.Ranged:
				{
					return CanAttack( a_ai, target.RangedAttacker, target.MeleeAttacker );
				}
				default:
				{
					throw new System.NotSupportedException();
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Melee AI qualify only if UpdateTarget placed them inside. Ranged AI qualify while free inner
	/// slots exceed the Ranged entries whose Mode is not Ranged. For example, with a cap of 3, 2
	/// melee inside and 0 such entries, 1 &gt; 0 gives true, while 3 melee inside gives 0 &gt; 0,
	/// false.
	/// </summary>
	public bool CanCombatantBeInInnerCircle( Targetable a_target, AIController a_ai )
	{
		Target target;

		if ( m_targets.TryGetValue( a_target, out target ) )
		{
			switch ( a_ai.Mode )
			{
				case AIMode.Melee:
				{
					return target.MeleeInner.Contains( a_ai );
				}
				case AIMode.Ranged:
				{
					int nonRangedCount = 0;
					for ( int i = 0; i < target.Ranged.Count; i++ )
					{
						if ( target.Ranged[ i ].Mode != AIMode.Ranged )
						{
							nonRangedCount++;
						}
					}

					int remainingSpace = m_aiAllowedInInnerCircle - target.MeleeInner.Count;
					return remainingSpace > nonRangedCount;
				}
				default:
				{
					throw new System.NotSupportedException();
				}
			}
		}

		return true;
	}
	#endregion

	#region Private methods
	void UpdateTargets()
	{
		foreach ( Target target in m_targets.Values )
		{
			UpdateTarget( target );
		}
	}

	/// <summary>
	/// Works in two phases: first the group assignment, then attacker selection. AI without line of
	/// sight are left out of every group for this update.
	/// </summary>
	void UpdateTarget( Target a_target )
	{
		for ( int i = 0; i < a_target.AI.Count; ++i )
		{
			AIController ai = a_target.AI[ i ];
			// Every registered AI needs a Targetable component for the line-of-sight and distance
			// checks.
			Targetable targetable = ai.GetComponent<Targetable>();

			if ( targetable.LOS( a_target.Targetable ) )
			{
				float distance = targetable.Distance( a_target.Targetable );

				switch ( ai.Mode )
				{
					case AIMode.Melee:
					{
						if ( distance < m_innerRadius )
						{
							m_workingInnerCircle.Add( ai );
						}
						else
						{
							m_workingOuterCircle.Add( ai );
						}

						break;
					}
					case AIMode.Ranged:
					{
						m_workingRanged.Add( ai );
						break;
					}
					default:
					{
						throw new System.NotSupportedException();
					}
				}
			}
		}

		m_workingInnerCircle.Shuffle();
		m_workingOuterCircle.Shuffle();

		// Trims from the end, moving only AI that were not inner last update, so if more than the
		// cap were already inner they all stay. Example: cap 3 with [A,B,C,D,E] where only A was
		// inner: E then D move out, leaving A, B and C.
		for ( int i = m_workingInnerCircle.Count - 1; i >= 0 && m_workingInnerCircle.Count > m_aiAllowedInInnerCircle; i-- )
		{
			AIController ai = m_workingInnerCircle[ i ];
			if ( !a_target.MeleeInner.Contains( ai ) )
			{
				m_workingInnerCircle.RemoveAt( i );
				m_workingOuterCircle.Add( ai );
			}
		}

		// If no inner AI is important, the first important outer AI is promoted, removing the last
		// inner entry first when the ring is full.
		bool findNewOuterTarget = true;

		for ( int i = 0; i < m_workingInnerCircle.Count; ++i )
		{
			if ( IsCombatantImportant( m_workingInnerCircle[ i ] ) )
			{
				findNewOuterTarget = false;
				break;
			}
		}

		if ( findNewOuterTarget )
		{
			for ( int i = 0; i < m_workingOuterCircle.Count; ++i )
			{
				AIController ai = m_workingOuterCircle[ i ];

				if ( IsCombatantImportant( ai ) )
				{
					if ( m_workingInnerCircle.Count == m_aiAllowedInInnerCircle )
					{
						m_workingInnerCircle.RemoveAt( m_workingInnerCircle.Count - 1 );
					}

					m_workingInnerCircle.Add( ai );
					m_workingOuterCircle.RemoveAt( i );
					findNewOuterTarget = false;
					break;
				}
			}
		}

		// Fills free inner slots from the outer ring, taking last update's inner members first and
		// otherwise a random outer AI.
		while ( m_workingInnerCircle.Count < m_aiAllowedInInnerCircle && m_workingOuterCircle.Count > 0 )
		{
			// Last frames inner ai have priority
			int aiIndex = -1;
			for ( int i = 0; i < m_workingOuterCircle.Count; ++i )
			{
				AIController ai = m_workingOuterCircle[ i ];
				if ( a_target.MeleeInner.Contains( ai ) )
				{
					aiIndex = i;
					break;
				}
			}

			if ( aiIndex == -1 )
			{
				aiIndex = Random.Range( 0, m_workingOuterCircle.Count );
			}

			AIController movingAI = m_workingOuterCircle[ aiIndex ];
			m_workingOuterCircle.RemoveAt( aiIndex );
			m_workingInnerCircle.Add( movingAI );
		}

		// Publishes the new groups and empties the scratch lists so the attacker phase and the
		// next target start empty.
		a_target.MeleeInner.Clear();
		a_target.MeleeInner.AddRange( m_workingInnerCircle );
		a_target.MeleeOuter.Clear();
		a_target.MeleeOuter.AddRange( m_workingOuterCircle );
		a_target.Ranged.Clear();
		a_target.Ranged.AddRange( m_workingRanged );

		m_workingInnerCircle.Clear();
		m_workingOuterCircle.Clear();
		m_workingRanged.Clear();

		// An attacker that can no longer attack loses its slot without becoming the last attacker
		// and without restarting the cooldown.
		if ( a_target.MeleeAttacker != null && !a_target.MeleeAttacker.CanAttackTarget )
		{
			a_target.MeleeAttacker = null;
		}

		if ( a_target.RangedAttacker != null && !a_target.RangedAttacker.CanAttackTarget )
		{
			a_target.RangedAttacker = null;
		}

		// Picks a random melee attacker that can attack and is not the last one, preferring the
		// inner ring. Only if none qualifies is the last attacker reused, and only while it can
		// still attack and is in a ring.
		if ( CanHaveMeleeAttacker( a_target ) )
		{
			for ( int i = 0; i < a_target.MeleeInner.Count; i++ )
			{
				AIController ai = a_target.MeleeInner[ i ];
				if ( ai.CanAttackTarget && ai != a_target.LastMeleeAttacker )
				{
					m_workingInnerCircle.Add( ai );
				}
			}

			for ( int i = 0; i < a_target.MeleeOuter.Count; i++ )
			{
				AIController ai = a_target.MeleeOuter[ i ];
				if ( ai.CanAttackTarget && ai != a_target.LastMeleeAttacker )
				{
					m_workingOuterCircle.Add( ai );
				}
			}

			if ( m_workingInnerCircle.Count > 0 )
			{
				a_target.MeleeAttacker = m_workingInnerCircle[ Random.Range( 0, m_workingInnerCircle.Count ) ];
			}
			else if ( m_workingOuterCircle.Count > 0 )
			{
				a_target.MeleeAttacker = m_workingOuterCircle[ Random.Range( 0, m_workingOuterCircle.Count ) ];
			}

			if ( a_target.MeleeAttacker == null && a_target.LastMeleeAttacker != null && a_target.LastMeleeAttacker.CanAttackTarget )
			{
				if ( a_target.MeleeInner.Contains( a_target.LastMeleeAttacker ) || a_target.MeleeOuter.Contains( a_target.LastMeleeAttacker ) )
				{
					a_target.MeleeAttacker = a_target.LastMeleeAttacker;
				}
			}

			m_workingInnerCircle.Clear();
			m_workingOuterCircle.Clear();
		}

		// Same selection for the ranged slot, drawing from the Ranged group.
		if ( CanHaveRangedAttacker( a_target ) )
		{
			for ( int i = 0; i < a_target.Ranged.Count; i++ )
			{
				AIController ai = a_target.Ranged[ i ];
				if ( ai.CanAttackTarget && ai != a_target.LastRangedAttacker )
				{
					m_workingRanged.Add( ai );
				}
			}

			if ( m_workingRanged.Count > 0 )
			{
				a_target.RangedAttacker = m_workingRanged[ Random.Range( 0, m_workingRanged.Count ) ];
			}

			if ( a_target.RangedAttacker == null && a_target.LastRangedAttacker != null && a_target.LastRangedAttacker.CanAttackTarget && a_target.Ranged.Contains( a_target.LastRangedAttacker ) )
			{
				a_target.RangedAttacker = a_target.LastRangedAttacker;
			}

			m_workingRanged.Clear();
		}
	}

	/// <summary>
	/// Requires strictly more than the cooldown since the last completed attack. For example, with
	/// a 1.0 cooldown and a last attack at 10.0, a new attacker is allowed only once Time.time
	/// passes 11.0.
	/// </summary>
	bool CanHaveMeleeAttacker( Target a_target )
	{
		return a_target.MeleeAttacker == null &&
			   Time.time - a_target.LastMeleeAttackTime > m_timeBetweenMeleeAttacks &&
			   !IsTargetPlayingCounter( a_target );
	}

	bool CanHaveRangedAttacker( Target a_target )
	{
		return a_target.RangedAttacker == null &&
			   Time.time - a_target.LastRangedAttackTime > m_timeBetweenRangedAttacks &&
			   !IsTargetPlayingCounter( a_target );
	}

	/// <summary>
	/// A target without an Actor never counts as countering.
	/// </summary>
	bool IsTargetPlayingCounter( Target a_target )
	{
		Actor actor = a_target.Targetable.GetComponent<Actor>();

		if ( actor != null )
		{
			ActionCounter counter = actor.GetRunningAction<ActionCounter>();
			if ( counter != null )
			{
				return true;
			}

			ActionMelee melee = actor.GetRunningAction<ActionMelee>();
			if ( melee != null && melee.GetMode() == ActionMelee.Mode.Counter )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns false unless a_ai holds its slot. It also returns false while the other mode's
	/// attacker runs a polite IActionAICombat. Finally, it blocks while any projectile that is
	/// neither expiring nor reflected has a source allied to a_ai.
	/// </summary>
	bool CanAttack( AIController a_ai, AIController a_attacker, AIController a_otherAttacker )
	{
		if ( a_attacker != a_ai )
		{
			return false;
		}

		if ( a_otherAttacker != null )
		{
			Actor otherAttackerActor = a_otherAttacker.GetComponent<Actor>();
			if ( otherAttackerActor != null )
			{
				IActionAICombat combatAction = otherAttackerActor.GetRunningAction( typeof( IActionAICombat ) ) as IActionAICombat;
				if ( combatAction != null && combatAction.IsPolite )
				{
					return false;
				}
			}
		}

		// Wait while projectiles fired by allies are still in flight
		Targetable targetable = a_ai.GetComponent<Targetable>();
		List<CombatProxyProjectile> projectiles = CombatManager.Instance.Projectiles;
		foreach ( CombatProxyProjectile projectile in projectiles )
		{
			if ( !projectile.IsExpiring && !projectile.IsReflected && targetable.IsAlly( projectile.Effect.Source ) )
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Positive Power or the Orc creature type marks an AI as important, which UpdateTarget uses to
	/// try to keep one such AI in the inner ring.
	/// </summary>
	bool IsCombatantImportant( AIController a_ai )
	{
		if ( a_ai.Power > 0 )
		{
			return true;
		}

		switch ( a_ai.CreatureType )
		{
			case CreatureType.Orc:
			{
				return true;
			}
			default:
			{
				break;
			}
		}

		return false;
	}
	#endregion

	/// <summary>
	/// Per-target state: registered AI, the last update's groups, current and last attacker for
	/// each mode, and each mode's last completed attack time.
	/// </summary>
	[System.Serializable]
	class Target
	{
	    public Targetable Targetable;
		public AIController MeleeAttacker;
		public AIController LastMeleeAttacker;
        public float LastMeleeAttackTime;
	    public AIController RangedAttacker;
		public AIController LastRangedAttacker;
        public float LastRangedAttackTime;
	    public List<AIController> AI = new List<AIController>();
		public List<AIController> MeleeInner = new List<AIController>();
		public List<AIController> MeleeOuter = new List<AIController>();
		public List<AIController> Ranged = new List<AIController>();
	}
}
