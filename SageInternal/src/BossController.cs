/*
 * Abstract Controller base for bosses that serializes three combat source entries and returns the
 * one matching a requested CombatSource.
 */
using System;
using UnityEngine;

public abstract class BossController : Controller
{
	[SerializeField]
	private CombatSourceInfo m_combatSourcePrimary;
	
	[SerializeField]
	private CombatSourceInfo m_combatSourceSecondary;
	
	[SerializeField]
	private CombatSourceInfo m_combatSourceTertiary;

	/// <summary>
	/// Primary, Secondary and Tertiary map to their fields; any other value throws
	/// NotSupportedException.
	/// </summary>
	public override CombatSourceInfo GetCombatSourceInfo(CombatSource a_combatSource)
	{
		switch (a_combatSource)
		{
		case CombatSource.Primary:
			return m_combatSourcePrimary;
		case CombatSource.Secondary:
			return m_combatSourceSecondary;
		case CombatSource.Tertiary:
			return m_combatSourceTertiary;
		default:
			throw new System.NotSupportedException();
		}
	}
}
