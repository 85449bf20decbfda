/*
 * Passes when the actor's active stimulus is a hit whose angle to the actor falls in the
 * configured range.
 */
using UnityEngine;

public class ConditionParry : Condition
{
	[SerializeField]
	private BehaviourUtils.Context m_context;
	/// <summary>
	/// x is the inclusive lower bound and y the exclusive upper bound.
	/// </summary>
	[SerializeField]
	private Vector2 m_angle;

	protected override bool Check()
	{
		GameObject context = BehaviourUtils.GetContext(this, m_context);
		if (context == null)
			return false;

		Actor actor = context.GetComponent<Actor>();
		if (actor == null)
			return false;

		StimulusHit stimulus = actor.ActiveStimulus as StimulusHit;
		if (stimulus == null)
			return false;

		float angle = stimulus.CalculateAngle(actor.transform);
		// With x -45 and y 45, an angle of -45 passes but 45 fails.
		if (angle < m_angle.x || angle >= m_angle.y)
			return false;

		return true;
	}
}
