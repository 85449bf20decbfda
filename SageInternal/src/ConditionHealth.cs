/*
 * Compares the context object's Destroyable health ratio against a threshold, with either a
 * less-or-equal or a greater-or-equal test.
 */
using System;

using UnityEngine;

public class ConditionHealth : Condition
{
	public enum HealthCheckType
	{
		LessThanEqual,
		GreaterThanEqual,
	}

	[SerializeField]
	private BehaviourUtils.Context m_context;
	[SerializeField]
	private HealthCheckType m_healthCheckType;
	[SerializeField]
	private float m_ratio;

	protected override bool Check()
	{
		GameObject context = BehaviourUtils.GetContext(this, m_context);
		if (context == null)
			return false;

		Destroyable destroyable = context.GetComponent<Destroyable>();
		if (destroyable == null)
			return false;

		float healthRatio = destroyable.HealthRatio;
		switch (m_healthCheckType)
		{
			// Both tests are inclusive. With m_ratio 0.25, a ratio of exactly 0.25 passes
			// LessThanEqual and GreaterThanEqual alike.
			case HealthCheckType.GreaterThanEqual: return healthRatio >= m_ratio;
			case HealthCheckType.LessThanEqual: return healthRatio <= m_ratio;
			default: throw new NotImplementedException();
		}
	}
}
