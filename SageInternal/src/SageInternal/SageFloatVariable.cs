/*
 * Holds a float with min, max, default and optional rate-limited change, all written to and read
 * from config. Setting Value always records the target. Without LimitChange the current value
 * jumps to the target at once; with it, Update walks the value toward the target each frame, and
 * CommitChange jumps there immediately. The current value changes only through SetCurrent, which
 * raises the changed event only when the value actually differs.
 */
using UnityEngine;

namespace SageInternal
{
	//-----------------------------------------------------------------------------
	// Sage Float Variable
	//
	// A float in a range. With LimitChange set, a new value becomes the target and the
	// value moves toward it at the increase or decrease rate per second.
	//-----------------------------------------------------------------------------
	public class SageFloatVariable : SageBaseVariable, ISageFloatVariable
	{
		/// <summary>
		/// Min and Max do not restrict Value here; they only feed the normalized properties.
		/// </summary>
		private float m_fMin = 0.0f;
		private float m_fMax = 1.0f;
		private float m_fDefaultValue = 0.0f;
		private float m_fValue = 0.0f;
		private float m_fTargetValue = 0.0f;
		private bool m_bLimitChange = false;
		private float m_fIncreaseRate = 1.0f;
		private float m_fDecreaseRate = 1.0f;

		public override SageVariableType VariableType { get { return SageVariableType.Float; } }

		public float Min { get{ return m_fMin; } set{ m_fMin = value; } }
		public float Max { get{ return m_fMax; } set{ m_fMax = value; } }
		public float DefaultValue { get{ return m_fDefaultValue; } set{ m_fDefaultValue = value; } }
		public float TargetValue { get{ return m_fTargetValue; } }
		public float NormalizedValue { get{ return Normalize(m_fValue); } }
		public float NormalizedTargetValue { get{ return Normalize(m_fTargetValue); } }
		/// <summary>
		/// LimitChange and the two rates have no setters and are changed only through
		/// ReadFromConfig.
		/// </summary>
		public bool LimitChange { get{ return m_bLimitChange; } }
		public float IncreaseRate { get{ return m_fIncreaseRate; } }
		public float DecreaseRate { get{ return m_fDecreaseRate; } }
		/// <summary>
		/// Exact comparison; Update clamps its last step onto the target, so the change does end.
		/// </summary>
		public bool ChangeActive { get{ return m_fValue != m_fTargetValue; } }

		public float Value
		{
			get{ return m_fValue; }
			set
			{
				// The target is stored first, so with LimitChange on the value is left for Update
				// or CommitChange to move.
				m_fTargetValue = value;

				if (!m_bLimitChange) {
					SetCurrent(value);
				}
			}
		}

		private float Normalize(float value)
		{
			// With Min 0 and Max 2, a value of 0.5 gives 0.25; values outside the range give
			// results outside 0 to 1, and equal bounds give 0 instead of dividing by zero.
			return (m_fMax != m_fMin) ? (value - m_fMin) / (m_fMax - m_fMin) : 0.0f;
		}

		private void SetCurrent(float value)
		{
			// Listeners hear only real changes; setting the same value raises nothing.
			if (value != m_fValue) {
				m_fValue = value;
				RaiseChanged(m_fValue);
			}
		}

		public void CommitChange()
		{
			SetCurrent(m_fTargetValue);
		}

		/// <summary>
		/// Every run starts from the default value.
		/// </summary>
		public override void PostInit()
		{
			base.PostInit();

			// The target is reset as well, so a rate-limited variable does not keep moving toward
			// a target from the previous run.
			m_fTargetValue = m_fDefaultValue;
			SetCurrent(m_fDefaultValue);
		}

		public override void Update(float deltaTime)
		{
			base.Update(deltaTime);

			if (m_bLimitChange && ChangeActive) {
				if (m_fTargetValue > m_fValue) {
					// Value 0, target 1, IncreaseRate 2, deltaTime 0.1 gives 0.2; Min stops the
					// last step exactly at 1.
					SetCurrent(Mathf.Min(m_fValue + m_fIncreaseRate * deltaTime, m_fTargetValue));
				}
				else {
					SetCurrent(Mathf.Max(m_fValue - m_fDecreaseRate * deltaTime, m_fTargetValue));
				}
			}
		}

		public override void ReadFromConfig(SageVariableConfig config)
		{
			base.ReadFromConfig(config);

			// Keys missing from config keep the current field values.
			m_fMin = Config.Floats.Get("Min", m_fMin);
			m_fMax = Config.Floats.Get("Max", m_fMax);
			m_fDefaultValue = Config.Floats.Get("DefaultValue", m_fDefaultValue);
			m_bLimitChange = Config.Bools.Get("LimitChange", m_bLimitChange);
			m_fIncreaseRate = Config.Floats.Get("IncreaseRate", m_fIncreaseRate);
			m_fDecreaseRate = Config.Floats.Get("DecreaseRate", m_fDecreaseRate);
		}

		public override SageVariableConfig WriteToConfig()
		{
			Config.Floats.Set("Min", m_fMin);
			Config.Floats.Set("Max", m_fMax);
			Config.Floats.Set("DefaultValue", m_fDefaultValue);
			Config.Bools.Set("LimitChange", m_bLimitChange);
			Config.Floats.Set("IncreaseRate", m_fIncreaseRate);
			Config.Floats.Set("DecreaseRate", m_fDecreaseRate);

			return base.WriteToConfig();
		}
	}
}
