/*
 * Compares one reading of an input axis (X, Y or vector length) against a threshold, only during
 * level play. The context must have a PlayerController, although the value itself comes from
 * InputManager.
 */
using System;

using UnityEngine;

public class ConditionInputAxis : Condition
{
	public enum AxisCheckType
	{
		GreaterThan,
		LessThan,
		Equal,
	}
	public enum AxisType
	{
		X,
		Y,
		Length,
	}

	[SerializeField]
	private BehaviourUtils.Context m_context;
	[SerializeField]
	private InputAxis m_axis;
	[SerializeField]
	private AxisType m_axisType;
	[SerializeField]
	private AxisCheckType m_axisCheckType;
	[SerializeField]
	private float m_axisValue;

	protected override bool Check()
	{
		if (!(Game.Instance.ActiveGameState is GameState_Level_Play))
			return false;

		GameObject context = BehaviourUtils.GetContext(this, m_context);
		if (context == null)
			return false;

		// The controller is only a gate: the value is read from InputManager, not from it.
		PlayerController controller = context.GetComponent<PlayerController>();
		if (controller == null)
			return false;

		Vector2 axis = InputManager.Instance.GetAxis(m_axis);

		float axisValue = 0.0f;
		switch (m_axisType)
		{
			case AxisType.X: axisValue = axis.x; break;
			case AxisType.Y: axisValue = axis.y; break;
			// For example, axis (0.6, 0.8) gives a length of 1.0, whatever the stick's sign.
			case AxisType.Length: axisValue = axis.magnitude; break;
			default: throw new NotSupportedException();
		}

		switch (m_axisCheckType)
		{
			case AxisCheckType.GreaterThan: return axisValue > m_axisValue;
			case AxisCheckType.LessThan: return axisValue < m_axisValue;
			// This is exact float equality, so analog values seldom match unless they rest on the
			// set value.
			case AxisCheckType.Equal: return axisValue == m_axisValue;
			default: throw new NotSupportedException();
		}
	}
}
