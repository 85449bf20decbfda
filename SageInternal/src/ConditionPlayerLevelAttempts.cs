/*
 * Compares the player's LevelAttempts count against a fixed value with an inclusive test.
 */
using System;

using UnityEngine;

public class ConditionPlayerLevelAttempts : Condition
{
	public enum LevelAttemptsCheckType
	{
		LessThanEqual,
		GreaterThanEqual,
	}

	[SerializeField]
	private LevelAttemptsCheckType m_levelAttemptsCheckType;
	[SerializeField]
	private int m_levelAttempts;

	protected override bool Check()
	{
		switch (m_levelAttemptsCheckType)
		{
			// Unlike ConditionPlayerFood, Player.Instance is read directly here, with no null
			// guard before the switch.
			case LevelAttemptsCheckType.LessThanEqual: return Player.Instance.LevelAttempts <= m_levelAttempts;
			case LevelAttemptsCheckType.GreaterThanEqual: return Player.Instance.LevelAttempts >= m_levelAttempts;
			default: throw new NotImplementedException();
		}
	}
}
