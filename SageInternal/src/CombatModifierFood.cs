/*
 * Returns m_value times Player.Instance.Food, clamped by m_min and m_max when each is above zero;
 * for example food 12, m_max 10 and m_value 0.5 give 5.
 */
using UnityEngine;

public class CombatModifierFood : CombatModifier
{
	[SerializeField]
	private float m_value;

	[SerializeField]
	private int m_min;

	[SerializeField]
	private int m_max;

	protected override float GetValue(Targetable a_targetable)
	{
		int food = Player.Instance.Food;
		if (this.m_min > 0)
		{
			food = Mathf.Max(this.m_min, food);
		}
		if (this.m_max > 0)
		{
			food = Mathf.Min(this.m_max, food);
		}
		return this.m_value * food;
	}
}
