/*
 * Passes when a second object, found relative to a first, lies inside a set distance band and
 * angle band from it. Both objects need a Targetable. The distance bounds can be scaled by the
 * first object's AIController scale. Either check can be switched off; with both off, only the two
 * Targetables are required.
 */
using System;

using UnityEngine;

public class ConditionDistanceAngle : Condition
{
	[Serializable]
	public class Distance
	{
		public bool Check;
		public bool ApplyScaleToMinimum;
		public bool ApplyScaleToMaximum;
		public float Minimum;
		public float Maximum;
	}
	[Serializable]
	public class Angle
	{
		public bool Check;
		public float Minimum;
		public float Maximum;
	}

	[SerializeField]
	private BehaviourUtils.Context m_context;
	[SerializeField]
	private Distance m_distance;
	[SerializeField]
	private Angle m_angle;
	[SerializeField]
	private BehaviourUtils.Context m_contextsContext = BehaviourUtils.Context.Target;

	protected override bool Check()
	{
		GameObject context = BehaviourUtils.GetContext(this, m_context);
		if (context == null)
			return false;

		// The second lookup starts from the first context rather than from this component, so the
		// default Target reads the first object's own target.
		GameObject contextsContext = BehaviourUtils.GetContext(context, m_contextsContext);
		if (contextsContext == null)
			return false;

		Targetable contextTargetable = context.GetComponent<Targetable>();
		Targetable contextsContextTargetable = contextsContext.GetComponent<Targetable>();
		if (contextTargetable == null || contextsContextTargetable == null)
			return false;

		if (m_distance.Check)
		{
			float minimum = m_distance.Minimum;
			float maximum = m_distance.Maximum;

			AIController controller = contextTargetable.GetComponent<AIController>();
			// Scaling happens only when the first object has an AIController. For example, Minimum
			// 2, Maximum 10 and AIScale 1.5 with both flags set give a band of 3 to 15.
			if (controller != null)
			{
				if (m_distance.ApplyScaleToMinimum)
					minimum *= controller.AIScale;
				if (m_distance.ApplyScaleToMaximum)
					maximum *= controller.AIScale;
			}

			float distance = contextTargetable.Distance(contextsContextTargetable);
			// Both bounds are inclusive, so a distance exactly equal to Minimum or Maximum passes.
			if (distance < minimum || distance > maximum)
				return false;
		}

		if (m_angle.Check)
		{
			float angle = contextTargetable.Angle(contextsContextTargetable);
			if (angle < m_angle.Minimum || angle > m_angle.Maximum)
				return false;
		}
		return true;
	}
}
