/*
 * Adds only a read-only range and angle to Ability.
 */
using UnityEngine;

public class AbilityRanged : Ability
{
	[SerializeField] private float m_range = 20.0f;
	[SerializeField] private float m_angle = 45.0f;

	public float Range { get { return m_range; } }
	public float Angle { get { return m_angle; } }
}
