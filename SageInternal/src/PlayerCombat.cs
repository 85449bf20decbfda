/*
 * Runs the player's attack combo and picks the counter and reflect moves. Attacks are grouped into
 * tiers, and GetNextAttack cycles through the current tier's list. Each hit by an attack of the
 * current tier counts toward that tier's HitCount. Reaching the count moves up one tier, never
 * past the last, and restarts the cycle. Awake links each tiered attack back to its tier, and the
 * use and hit callbacks ignore attacks without that link. ResetAttack drops back to the first
 * tier, either at once or after m_resetAttackDelay.
 */
using System;
using UnityEngine;

public class PlayerCombat : MonoBehaviour
{
	[Serializable]
	public class Tier
	{
		public int HitCount;
		public PlayerCombatAttack[] Attacks;
	}

	/// <summary>
	/// Ordered from the first tier to the highest; the combo starts at index 0 and climbs one step
	/// at a time.
	/// </summary>
	[SerializeField] private Tier[] m_tiers;
	[SerializeField] private PlayerCombatAttack m_stunAttack;
	[SerializeField] private PlayerCombatAttack m_proneAttack;
	[SerializeField] private PlayerCombatCounter[] m_counters;
	[SerializeField] private PlayerCombatReflect[] m_reflects;
	[SerializeField] private float m_defaultAttackRange = 3.0f;
	[SerializeField] private float m_resetAttackDelay = 1.0f;

	public int Counter;
	public int Prone;
	public int Reflect;

	private int m_currentTier;
	private int m_tierHits;
	private int m_attackIndex;

	public Tier[] Tiers { get { return m_tiers; } }
	public int CurrentTier { get { return m_currentTier; } }
	public PlayerCombatAttack StunAttack { get { return m_stunAttack; } }
	public PlayerCombatAttack ProneAttack { get { return m_proneAttack; } }
	public float DefaultAttackRange { get { return m_defaultAttackRange; } }

	/// <summary>
	/// Must run before any attack reports a use or a hit, since those callbacks compare Tier by
	/// reference.
	/// </summary>
	private void Awake()
	{
		foreach (Tier tier in m_tiers)
		{
			foreach (PlayerCombatAttack attack in tier.Attacks)
			{
				attack.Tier = tier;
			}
		}
	}

	public PlayerCombatAttack GetNextAttack()
	{
		PlayerCombatAttack[] attacks = m_tiers[m_currentTier].Attacks;
		// The index only grows, so the modulo wraps it; with 3 attacks and m_attackIndex 4,
		// attacks[1] comes next.
		return attacks[m_attackIndex % attacks.Length];
	}

	public PlayerCombatCounter GetNextCounter(float a_angle)
	{
		return Closest(m_counters, a_angle, c => c.Direction, c => c.LastUseTime);
	}

	public PlayerCombatReflect GetNextReflect(float a_angle)
	{
		return Closest(m_reflects, a_angle, r => r.Direction, r => r.LastUseTime);
	}

	/// <summary>
	/// The move whose direction is closest to the angle; of equally close ones, the least recently
	/// used.
	/// </summary>
	private static T Closest<T>(T[] a_moves, float a_angle, Func<T, float> a_direction, Func<T, float> a_lastUseTime) where T : class
	{
		T best = null;
		float bestDelta = float.MaxValue;

		foreach (T move in a_moves)
		{
			// DeltaAngle handles the wrap at 360, so a direction of 350 against an angle of 10
			// gives a delta of 20, not 340.
			float delta = Mathf.Abs(Mathf.DeltaAngle(a_direction(move), a_angle));
			// The first move always becomes the best. Ties are broken by the older LastUseTime,
			// and strict comparisons keep the earlier array entry when both values are equal.
			if (best == null || delta < bestDelta || (delta == bestDelta && a_lastUseTime(move) < a_lastUseTime(best)))
			{
				best = move;
				bestDelta = delta;
			}
		}

		return best;
	}

	public void OnAttackUsed(PlayerCombatAttack a_attack)
	{
		if (a_attack.Tier != null)
		{
			// Only tiered attacks advance the cycle; an attack with a null Tier leaves the combo
			// position as it is.
			++m_attackIndex;
		}
	}

	public void OnAttackHit(PlayerCombatAttack a_attack)
	{
		// The short-circuit means a hit from another tier does not count. Example with HitCount 2:
		// the first hit makes m_tierHits 1, and the second reaches 2 and promotes the combo.
		if (a_attack.Tier != null && a_attack.Tier == m_tiers[m_currentTier] && ++m_tierHits >= a_attack.Tier.HitCount)
		{
			// At the last tier, reaching its count just restarts that tier's cycle.
			m_currentTier = Mathf.Min(m_currentTier + 1, m_tiers.Length - 1);
			m_tierHits = 0;
			m_attackIndex = 0;
		}
	}

	public void ResetAttack()
	{
		m_currentTier = 0;
		m_tierHits = 0;
		m_attackIndex = 0;
	}

	public void StartTimedResetAttack()
	{
		// Each call schedules its own reset, and StopTimedResetAttack cancels every pending one.
		Invoke("ResetAttack", m_resetAttackDelay);
	}

	public void StopTimedResetAttack()
	{
		CancelInvoke("ResetAttack");
	}
}
