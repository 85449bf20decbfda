/*
 * Compares the player's Level against a fixed value using inclusive less-or-equal or
 * greater-or-equal.
 */
using System;

using UnityEngine;

public class ConditionPlayerLevel : Condition
{
	public enum LevelCheckType
	{
		LessThanEqual,
		GreaterThanEqual,
	}

	[SerializeField]
	private LevelCheckType m_levelCheckType;
	[SerializeField]
	private int m_level;

	protected override bool Check()
	{
		switch (m_levelCheckType)
		{
			// Equality passes both types: with m_level 5, Level 5 is both <= and >=.
			case LevelCheckType.LessThanEqual: return Player.Instance.Level <= m_level;
			case LevelCheckType.GreaterThanEqual: return Player.Instance.Level >= m_level;
			default: throw new NotImplementedException();
		}
	}
}
