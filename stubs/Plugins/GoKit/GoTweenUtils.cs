// Stand-in for GoKit (Prime31's tween library): Penner's ease equations, taking (elapsed, start, change, duration).
using System;
using UnityEngine;

/// <summary>
/// Gives the ease equation for an ease type, and Linear for any type without its own case. The
/// returned wrapper skips the equation when the duration is 0 or less and gives the end value b +
/// c, so there is no division by zero.
/// </summary>
public static class GoTweenUtils
{
	public static Func<float, float, float, float, float> easeFunctionForType(GoEaseType a_easeType)
	{
		Func<float, float, float, float, float> ease;
		switch (a_easeType)
		{
			case GoEaseType.QuadInOut: ease = QuadInOut; break;
			case GoEaseType.CubicIn: ease = CubicIn; break;
			case GoEaseType.QuintOut: ease = QuintOut; break;
			case GoEaseType.QuintInOut: ease = QuintInOut; break;
			case GoEaseType.BackOut: ease = BackOut; break;
			case GoEaseType.Punch: ease = Punch; break;
			default: ease = Linear; break;
		}
		return (t, b, c, d) => d > 0f ? ease(t, b, c, d) : b + c;
	}

	private static float Linear(float a_t, float a_b, float a_c, float a_d)
	{
		return a_b + a_c * a_t / a_d;
	}

	private static float QuadInOut(float a_t, float a_b, float a_c, float a_d)
	{
		float p = a_t / a_d * 2f;
		if (p < 1f)
		{
			return a_b + a_c * 0.5f * p * p;
		}
		p -= 1f;
		return a_b - a_c * 0.5f * (p * (p - 2f) - 1f);
	}

	private static float CubicIn(float a_t, float a_b, float a_c, float a_d)
	{
		float p = a_t / a_d;
		return a_b + a_c * p * p * p;
	}

	private static float QuintOut(float a_t, float a_b, float a_c, float a_d)
	{
		float p = a_t / a_d - 1f;
		return a_b + a_c * (p * p * p * p * p + 1f);
	}

	private static float QuintInOut(float a_t, float a_b, float a_c, float a_d)
	{
		float p = a_t / a_d * 2f;
		if (p < 1f)
		{
			return a_b + a_c * 0.5f * p * p * p * p * p;
		}
		p -= 2f;
		return a_b + a_c * 0.5f * (p * p * p * p * p + 2f);
	}

	private static float BackOut(float a_t, float a_b, float a_c, float a_d)
	{
		const float s = 1.70158f;
		float p = a_t / a_d - 1f;
		return a_b + a_c * (p * p * ((s + 1f) * p + s) + 1f);
	}

	private static float Punch(float a_t, float a_b, float a_c, float a_d)
	{
		float p = a_t / a_d;
		if (p <= 0f || p >= 1f)
		{
			return a_b;
		}
		return a_b + a_c * (float)Math.Pow(2.0, -10.0 * p) * Mathf.Sin(p * 2f * Mathf.PI / 0.3f);
	}
}
