/*
 * Scales m_value by the player's gold after clamping gold to m_min and m_max, each ignored at zero
 * or below; the entity argument is unused.
 */
using UnityEngine;

public class CombatModifierGold : CombatModifier
{
	[SerializeField]
	private float m_value;

	[SerializeField]
	private int m_min;

	[SerializeField]
	private int m_max;

	protected override float GetValue(Targetable a_targetable)
	{
		int gold = Player.Instance.Gold;
		if (this.m_min > 0)
		{
			gold = Mathf.Max(this.m_min, gold);
		}
		if (this.m_max > 0)
		{
			gold = Mathf.Min(this.m_max, gold);
		}
		return this.m_value * gold;
	}
}
