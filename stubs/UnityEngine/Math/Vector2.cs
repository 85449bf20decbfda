// Stand-in for the Unity engine (UnityEngine.dll): Vector2.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float a_x, float a_y)
		{
			x = a_x;
			y = a_y;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 up { get { return new Vector2(0f, 1f); } }
		public static Vector2 right { get { return new Vector2(1f, 0f); } }

		public float sqrMagnitude { get { return x * x + y * y; } }
		public float magnitude { get { return Mathf.Sqrt(sqrMagnitude); } }

		public Vector2 normalized
		{
			get
			{
				float mag = magnitude;
				return mag > 1E-05f ? this / mag : zero;
			}
		}

		public void Normalize()
		{
			this = normalized;
		}

		public static float Distance(Vector2 a_a, Vector2 a_b)
		{
			return (a_a - a_b).magnitude;
		}

		public static Vector2 ClampMagnitude(Vector2 a_vector, float a_maxLength)
		{
			return a_vector.sqrMagnitude > a_maxLength * a_maxLength ? a_vector.normalized * a_maxLength : a_vector;
		}

		public static Vector2 Scale(Vector2 a_a, Vector2 a_b)
		{
			return new Vector2(a_a.x * a_b.x, a_a.y * a_b.y);
		}

		public static Vector2 operator +(Vector2 a_a, Vector2 a_b)
		{
			return new Vector2(a_a.x + a_b.x, a_a.y + a_b.y);
		}

		public static Vector2 operator -(Vector2 a_a, Vector2 a_b)
		{
			return new Vector2(a_a.x - a_b.x, a_a.y - a_b.y);
		}

		/// <summary>
		/// Only the vector-first order is defined here. Unity also accepts the number first, as in
		/// 2f * v.
		/// </summary>
		public static Vector2 operator *(Vector2 a_a, float a_d)
		{
			return new Vector2(a_a.x * a_d, a_a.y * a_d);
		}

		public static Vector2 operator /(Vector2 a_a, float a_d)
		{
			return new Vector2(a_a.x / a_d, a_a.y / a_d);
		}

		public static bool operator ==(Vector2 a_lhs, Vector2 a_rhs)
		{
			return (a_lhs - a_rhs).sqrMagnitude < 9.99999944E-11f;
		}

		public static bool operator !=(Vector2 a_lhs, Vector2 a_rhs)
		{
			return !(a_lhs == a_rhs);
		}
	}
}
