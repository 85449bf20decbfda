/*
 * Tests whether the current dungeon is on its first or its last level.
 */
using System;

using UnityEngine;

public class ConditionDungeonLevel : Condition
{
	public enum LevelCheckType
	{
		First,
		Last,
	}

	[SerializeField]
	private LevelCheckType m_levelCheckType;

	protected override bool Check()
	{
		Dungeon dungeon = DungeonManager.Instance.Dungeon;
		switch (m_levelCheckType)
		{
			case LevelCheckType.First: return dungeon.LevelIndex == 0;
			// With a single level, both First and Last are true at index 0.
			case LevelCheckType.Last: return dungeon.LevelIndex == dungeon.DungeonLevels.Count - 1;
			default: throw new NotImplementedException();
		}
	}
}
