/*
 * Returns the fixed m_value, whatever entity is passed.
 */
using UnityEngine;

public class CombatModifierSimple : CombatModifier
{
	[SerializeField]
	private float m_value;

	protected override float GetValue(Targetable a_targetable)
	{
		return this.m_value;
	}
}
