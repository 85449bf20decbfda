// Stand-in for the Unity engine (UnityEngine.dll): Mathf.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Covers part of Unity's Mathf; Repeat is private here, while Unity's is public.
	/// </summary>
	public static class Mathf
	{
		public const float PI = 3.14159274f;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Sin(float a_f) { return (float)Math.Sin(a_f); }
		public static float Cos(float a_f) { return (float)Math.Cos(a_f); }
		public static float Atan(float a_f) { return (float)Math.Atan(a_f); }
		public static float Atan2(float a_y, float a_x) { return (float)Math.Atan2(a_y, a_x); }
		public static float Sqrt(float a_f) { return (float)Math.Sqrt(a_f); }
		public static float Log10(float a_f) { return (float)Math.Log10(a_f); }
		public static float Abs(float a_f) { return Math.Abs(a_f); }
		public static int Abs(int a_value) { return Math.Abs(a_value); }
		public static float Floor(float a_f) { return (float)Math.Floor(a_f); }
		public static int FloorToInt(float a_f) { return (int)Math.Floor(a_f); }
		public static int CeilToInt(float a_f) { return (int)Math.Ceiling(a_f); }
		public static int RoundToInt(float a_f) { return (int)Math.Round(a_f); }
		public static float Sign(float a_f) { return a_f >= 0f ? 1f : -1f; }
		public static float Min(float a_a, float a_b) { return a_a < a_b ? a_a : a_b; }
		public static int Min(int a_a, int a_b) { return a_a < a_b ? a_a : a_b; }
		public static float Max(float a_a, float a_b) { return a_a > a_b ? a_a : a_b; }
		public static int Max(int a_a, int a_b) { return a_a > a_b ? a_a : a_b; }

		public static float Clamp(float a_value, float a_min, float a_max)
		{
			return a_value < a_min ? a_min : (a_value > a_max ? a_max : a_value);
		}

		public static int Clamp(int a_value, int a_min, int a_max)
		{
			return a_value < a_min ? a_min : (a_value > a_max ? a_max : a_value);
		}

		public static float Clamp01(float a_value)
		{
			return Clamp(a_value, 0f, 1f);
		}

		public static float Lerp(float a_from, float a_to, float a_t)
		{
			return a_from + (a_to - a_from) * Clamp01(a_t);
		}

		public static float InverseLerp(float a_from, float a_to, float a_value)
		{
			return a_from == a_to ? 0f : Clamp01((a_value - a_from) / (a_to - a_from));
		}

		/// <summary>
		/// Unity clamps this result to between 0 and a_length; this one does not, so float rounding
		/// may leave it slightly outside.
		/// </summary>
		private static float Repeat(float a_t, float a_length)
		{
			return a_t - Floor(a_t / a_length) * a_length;
		}

		public static float PingPong(float a_t, float a_length)
		{
			return a_length - Abs(Repeat(a_t, a_length * 2f) - a_length);
		}

		public static float DeltaAngle(float a_current, float a_target)
		{
			float delta = Repeat(a_target - a_current, 360f);
			return delta > 180f ? delta - 360f : delta;
		}

		public static float SmoothDamp(float a_current, float a_target, ref float a_currentVelocity, float a_smoothTime)
		{
			float deltaTime = Time.deltaTime;
			a_smoothTime = Max(0.0001f, a_smoothTime);
			float omega = 2f / a_smoothTime;
			float x = omega * deltaTime;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = a_current - a_target;
			float temp = (a_currentVelocity + omega * change) * deltaTime;
			a_currentVelocity = (a_currentVelocity - omega * temp) * exp;
			float output = a_target + (change + temp) * exp;
			if (a_target - a_current > 0f == output > a_target)
			{
				output = a_target;
				a_currentVelocity = 0f;
			}
			return output;
		}
	}
}
