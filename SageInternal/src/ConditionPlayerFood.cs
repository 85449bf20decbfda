/*
 * Compares the player's Food against a fixed amount and fails when there is no Player instance.
 */
using System;

using UnityEngine;

public class ConditionPlayerFood : Condition
{
	public enum FoodCheckType
	{
		LessThanEqual,
		GreaterThanEqual,
	}

	[SerializeField]
	private FoodCheckType m_foodCheckType;
	[SerializeField]
	private int m_food;

	protected override bool Check()
	{
		Player player = Player.Instance;
		if (player == null)
			return false;

		int food = player.Food;
		switch (m_foodCheckType)
		{
			// Both tests are inclusive; with m_food 3, a Food of 3 passes either way.
			case FoodCheckType.GreaterThanEqual: return food >= m_food;
			case FoodCheckType.LessThanEqual: return food <= m_food;
			default: throw new NotImplementedException();
		}
	}
}
