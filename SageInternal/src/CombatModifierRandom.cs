/*
 * Returns a new random float between m_range.x and m_range.y on every call.
 */
using System;
using UnityEngine;

public class CombatModifierRandom : CombatModifier
{
	[SerializeField]
	private Vector2 m_range;

	protected override float GetValue(Targetable a_targetable)
	{
		return UnityEngine.Random.Range(this.m_range.x, this.m_range.y);
	}
}
