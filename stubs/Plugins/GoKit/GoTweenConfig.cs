// Stand-in for GoKit (Prime31's tween library): what a tween moves, with its ease, delay, iterations and completion handler.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Collects the settings for one tween by chaining: each method records an end value or setting and
/// returns the same config. The position, rotation and scale helpers target the members position,
/// localPosition, localEulerAngles and localScale by name.
/// </summary>
public class GoTweenConfig
{
	internal readonly List<AbstractTweenProperty> m_properties = new List<AbstractTweenProperty>();
	internal float m_delay;
	internal int m_iterations = 1;
	internal Action<AbstractGoTween> m_onComplete;

	public GoEaseType easeType = GoEaseType.Linear;

	public GoTweenConfig position(Vector3 a_endValue, bool a_isRelative = false)
	{
		return addTweenProperty(new MemberTweenProperty("position", a_endValue, a_isRelative));
	}

	public GoTweenConfig localPosition(Vector3 a_endValue, bool a_isRelative = false)
	{
		return addTweenProperty(new MemberTweenProperty("localPosition", a_endValue, a_isRelative));
	}

	public GoTweenConfig localRotation(Vector3 a_endEulers, bool a_isRelative = false)
	{
		return addTweenProperty(new MemberTweenProperty("localEulerAngles", a_endEulers, a_isRelative));
	}

	public GoTweenConfig scale(float a_endValue, bool a_isRelative = false)
	{
		return scale(Vector3.one * a_endValue, a_isRelative);
	}

	public GoTweenConfig scale(Vector3 a_endValue, bool a_isRelative = false)
	{
		return addTweenProperty(new MemberTweenProperty("localScale", a_endValue, a_isRelative));
	}

	public GoTweenConfig floatProp(string a_propertyName, float a_endValue, bool a_isRelative = false)
	{
		return addTweenProperty(new MemberTweenProperty(a_propertyName, a_endValue, a_isRelative));
	}

	public GoTweenConfig colorProp(string a_propertyName, Color a_endValue, bool a_isRelative = false)
	{
		return addTweenProperty(new MemberTweenProperty(a_propertyName, a_endValue, a_isRelative));
	}

	public GoTweenConfig addTweenProperty(AbstractTweenProperty a_property)
	{
		m_properties.Add(a_property);
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType a_easeType)
	{
		easeType = a_easeType;
		return this;
	}

	public GoTweenConfig setDelay(float a_seconds)
	{
		m_delay = a_seconds;
		return this;
	}

	public GoTweenConfig setIterations(int a_iterations)
	{
		m_iterations = a_iterations;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> a_onComplete)
	{
		m_onComplete = a_onComplete;
		return this;
	}
}
