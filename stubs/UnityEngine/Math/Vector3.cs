// Stand-in for the Unity engine (UnityEngine.dll): Vector3.

namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float a_x, float a_y, float a_z)
		{
			x = a_x;
			y = a_y;
			z = a_z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return Mathf.Sqrt(sqrMagnitude); } }

		public Vector3 normalized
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

		public static float Dot(Vector3 a_lhs, Vector3 a_rhs)
		{
			return a_lhs.x * a_rhs.x + a_lhs.y * a_rhs.y + a_lhs.z * a_rhs.z;
		}

		public static Vector3 Cross(Vector3 a_lhs, Vector3 a_rhs)
		{
			return new Vector3(a_lhs.y * a_rhs.z - a_lhs.z * a_rhs.y, a_lhs.z * a_rhs.x - a_lhs.x * a_rhs.z, a_lhs.x * a_rhs.y - a_lhs.y * a_rhs.x);
		}

		/// <summary>
		/// If either vector is zero, its normalized form is zero, so the dot is 0 and this returns
		/// 90 degrees. Unity returns 0 for such a pair.
		/// </summary>
		public static float Angle(Vector3 a_from, Vector3 a_to)
		{
			return (float)System.Math.Acos(Mathf.Clamp(Dot(a_from.normalized, a_to.normalized), -1f, 1f)) * Mathf.Rad2Deg;
		}

		public static float Distance(Vector3 a_a, Vector3 a_b)
		{
			return (a_a - a_b).magnitude;
		}

		public static Vector3 Lerp(Vector3 a_from, Vector3 a_to, float a_t)
		{
			a_t = Mathf.Clamp01(a_t);
			return a_from + (a_to - a_from) * a_t;
		}

		public static Vector3 RotateTowards(Vector3 a_current, Vector3 a_target, float a_maxRadiansDelta, float a_maxMagnitudeDelta)
		{
			float currentMag = a_current.magnitude;
			float targetMag = a_target.magnitude;
			if (currentMag > 1E-05f && targetMag > 1E-05f)
			{
				Vector3 currentDir = a_current / currentMag;
				Vector3 targetDir = a_target / targetMag;
				float dot = Dot(currentDir, targetDir);
				if (dot < 0.99999f)
				{
					Vector3 axis = Cross(currentDir, targetDir);
					if (axis.sqrMagnitude < 1E-10f)
					{
						axis = Cross(currentDir, Mathf.Abs(currentDir.x) < 0.9f ? right : up);
					}
					float angle = Mathf.Min(a_maxRadiansDelta, (float)System.Math.Acos(Mathf.Clamp(dot, -1f, 1f)));
					Vector3 dir = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * currentDir;
					return dir * MoveScalar(currentMag, targetMag, a_maxMagnitudeDelta);
				}
			}
			Vector3 delta = a_target - a_current;
			float distance = delta.magnitude;
			if (distance <= a_maxMagnitudeDelta || distance == 0f)
			{
				return a_target;
			}
			return a_current + delta / distance * a_maxMagnitudeDelta;
		}

		private static float MoveScalar(float a_from, float a_to, float a_maxDelta)
		{
			float delta = a_to - a_from;
			return delta > 0f ? a_from + Mathf.Min(delta, a_maxDelta) : a_from - Mathf.Min(-delta, a_maxDelta);
		}

		public static Vector3 Reflect(Vector3 a_inDirection, Vector3 a_inNormal)
		{
			return -2f * Dot(a_inNormal, a_inDirection) * a_inNormal + a_inDirection;
		}

		public static Vector3 Scale(Vector3 a_a, Vector3 a_b)
		{
			return new Vector3(a_a.x * a_b.x, a_a.y * a_b.y, a_a.z * a_b.z);
		}

		public static Vector3 Max(Vector3 a_lhs, Vector3 a_rhs)
		{
			return new Vector3(Mathf.Max(a_lhs.x, a_rhs.x), Mathf.Max(a_lhs.y, a_rhs.y), Mathf.Max(a_lhs.z, a_rhs.z));
		}

		public static Vector3 Min(Vector3 a_lhs, Vector3 a_rhs)
		{
			return new Vector3(Mathf.Min(a_lhs.x, a_rhs.x), Mathf.Min(a_lhs.y, a_rhs.y), Mathf.Min(a_lhs.z, a_rhs.z));
		}

		public static Vector3 operator +(Vector3 a_a, Vector3 a_b)
		{
			return new Vector3(a_a.x + a_b.x, a_a.y + a_b.y, a_a.z + a_b.z);
		}

		public static Vector3 operator -(Vector3 a_a, Vector3 a_b)
		{
			return new Vector3(a_a.x - a_b.x, a_a.y - a_b.y, a_a.z - a_b.z);
		}

		public static Vector3 operator -(Vector3 a_a)
		{
			return new Vector3(-a_a.x, -a_a.y, -a_a.z);
		}

		public static Vector3 operator *(Vector3 a_a, float a_d)
		{
			return new Vector3(a_a.x * a_d, a_a.y * a_d, a_a.z * a_d);
		}

		public static Vector3 operator *(float a_d, Vector3 a_a)
		{
			return new Vector3(a_a.x * a_d, a_a.y * a_d, a_a.z * a_d);
		}

		public static Vector3 operator /(Vector3 a_a, float a_d)
		{
			return new Vector3(a_a.x / a_d, a_a.y / a_d, a_a.z / a_d);
		}

		public static bool operator ==(Vector3 a_lhs, Vector3 a_rhs)
		{
			return (a_lhs - a_rhs).sqrMagnitude < 9.99999944E-11f;
		}

		public static bool operator !=(Vector3 a_lhs, Vector3 a_rhs)
		{
			return !(a_lhs == a_rhs);
		}

		public static implicit operator Vector3(Vector2 a_v)
		{
			return new Vector3(a_v.x, a_v.y, 0f);
		}

		public static implicit operator Vector2(Vector3 a_v)
		{
			return new Vector2(a_v.x, a_v.y);
		}
	}
}
