/*
 * Returns m_value scaled by how far the time since Awake or the last ResetTime has moved through
 * m_range, reversed when m_invert is set.
 */
using UnityEngine;

public class CombatModifierTime : CombatModifier
{
	[SerializeField]
	private Vector2 m_range;

	[SerializeField]
	private float m_value;

	[SerializeField]
	private bool m_invert;

	private float m_time;

	private void Awake()
	{
		this.m_time = Time.time;
	}

	public void ResetTime()
	{
		this.m_time = Time.time;
	}

	protected override float GetValue(Targetable a_targetable)
	{
		// For example, with range (2, 6) and 4 s elapsed, t = 4 and the fraction is 0.5.
		float t = Mathf.Clamp(Time.time - this.m_time, this.m_range.x, this.m_range.y);
		float fraction = Mathf.InverseLerp(this.m_range.x, this.m_range.y, t);
		if (this.m_invert)
		{
			fraction = 1f - fraction;
		}
		return this.m_value * fraction;
	}
}
