// Stand-in for GoKit (Prime31's tween library): moves a float, Color or Vector3 property or field of the target, found by name.
using System.Reflection;
using UnityEngine;

/// <summary>
/// Looks the member up by name, a public property first and then a field. prepareForUse reads the
/// start value and stores the change (end minus start, or the end value itself when relative). Each
/// tick sets start plus change times the eased fraction, for float, Color or otherwise Vector3.
/// </summary>
internal class MemberTweenProperty : AbstractTweenProperty
{
	private readonly string m_memberName;
	private readonly object m_endValue;
	private object m_target;
	private PropertyInfo m_property;
	private FieldInfo m_field;
	private object m_startValue;
	private object m_diffValue;

	public MemberTweenProperty(string a_memberName, object a_endValue, bool a_isRelative) : base(a_isRelative)
	{
		m_memberName = a_memberName;
		m_endValue = a_endValue;
	}

	public override bool validateTarget(object a_target)
	{
		return a_target.GetType().GetProperty(m_memberName) != null || a_target.GetType().GetField(m_memberName) != null;
	}

	public override void init(GoTween a_owner)
	{
		m_target = a_owner.target;
		m_property = m_target.GetType().GetProperty(m_memberName);
		m_field = m_property == null ? m_target.GetType().GetField(m_memberName) : null;
		base.init(a_owner);
	}

	public override void prepareForUse()
	{
		m_startValue = m_property != null ? m_property.GetValue(m_target, null) : m_field.GetValue(m_target);
		m_diffValue = _isRelative ? m_endValue : Add(m_endValue, m_startValue, -1f);
	}

	public override void tick(float a_totalElapsedTime)
	{
		object value = Add(m_startValue, m_diffValue, _easeFunction(a_totalElapsedTime, 0f, 1f, _ownerTween.duration));
		if (m_property != null)
		{
			m_property.SetValue(m_target, value, null);
		}
		else
		{
			m_field.SetValue(m_target, value);
		}
	}

	private static object Add(object a_value, object a_change, float a_amount)
	{
		if (a_value is float)
		{
			return (float)a_value + (float)a_change * a_amount;
		}
		if (a_value is Color)
		{
			Color value = (Color)a_value;
			Color change = (Color)a_change;
			return new Color(value.r + change.r * a_amount, value.g + change.g * a_amount, value.b + change.b * a_amount, value.a + change.a * a_amount);
		}
		return (Vector3)a_value + (Vector3)a_change * a_amount;
	}
}
