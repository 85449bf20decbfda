// Stand-in for the Unity engine (UnityEngine.dll): Quaternion (Unity's conventions: Euler applies Z, then X, then Y).
namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float a_x, float a_y, float a_z, float a_w)
		{
			x = a_x;
			y = a_y;
			z = a_z;
			w = a_w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public Vector3 eulerAngles
		{
			get
			{
				float m12 = 2f * (y * z - w * x);
				float pitch;
				float yaw;
				float roll;
				if (Mathf.Abs(m12) < 0.99999f)
				{
					pitch = (float)System.Math.Asin(-m12);
					yaw = Mathf.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
					roll = Mathf.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
				}
				else
				{
					pitch = m12 > 0f ? -Mathf.PI * 0.5f : Mathf.PI * 0.5f;
					yaw = Mathf.Atan2(-2f * (x * z - w * y), 1f - 2f * (y * y + z * z));
					roll = 0f;
				}
				return new Vector3(WrapDegrees(pitch * Mathf.Rad2Deg), WrapDegrees(yaw * Mathf.Rad2Deg), WrapDegrees(roll * Mathf.Rad2Deg));
			}
		}

		private static float WrapDegrees(float a_angle)
		{
			a_angle %= 360f;
			return a_angle < 0f ? a_angle + 360f : a_angle;
		}

		public static Quaternion Euler(float a_x, float a_y, float a_z)
		{
			return AngleAxis(a_y, Vector3.up) * AngleAxis(a_x, Vector3.right) * AngleAxis(a_z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 a_euler)
		{
			return Euler(a_euler.x, a_euler.y, a_euler.z);
		}

		public static Quaternion AngleAxis(float a_angle, Vector3 a_axis)
		{
			Vector3 axis = a_axis.normalized;
			float half = a_angle * Mathf.Deg2Rad * 0.5f;
			float s = Mathf.Sin(half);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, Mathf.Cos(half));
		}

		public static Quaternion LookRotation(Vector3 a_forward)
		{
			return LookRotation(a_forward, Vector3.up);
		}

		public static Quaternion LookRotation(Vector3 a_forward, Vector3 a_upwards)
		{
			Vector3 f = a_forward.normalized;
			if (f.sqrMagnitude == 0f)
			{
				Debug.Log("Look rotation viewing vector is zero");
				return identity;
			}
			Vector3 r = Vector3.Cross(a_upwards, f);
			if (r.sqrMagnitude < 1E-10f)
			{
				return FromTo(Vector3.forward, f);
			}
			r.Normalize();
			Vector3 u = Vector3.Cross(f, r);
			float trace = r.x + u.y + f.z;
			if (trace > 0f)
			{
				float s = Mathf.Sqrt(trace + 1f) * 2f;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			}
			if (r.x > u.y && r.x > f.z)
			{
				float s = Mathf.Sqrt(1f + r.x - u.y - f.z) * 2f;
				return new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y > f.z)
			{
				float s = Mathf.Sqrt(1f + u.y - r.x - f.z) * 2f;
				return new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			float t = Mathf.Sqrt(1f + f.z - r.x - u.y) * 2f;
			return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, 0.25f * t, (r.y - u.x) / t);
		}

		private static Quaternion FromTo(Vector3 a_from, Vector3 a_to)
		{
			Vector3 axis = Vector3.Cross(a_from, a_to);
			if (axis.sqrMagnitude < 1E-10f)
			{
				return Vector3.Dot(a_from, a_to) > 0f ? identity : AngleAxis(180f, Vector3.up);
			}
			return AngleAxis(Vector3.Angle(a_from, a_to), axis);
		}

		private static float Dot(Quaternion a_a, Quaternion a_b)
		{
			return a_a.x * a_b.x + a_a.y * a_b.y + a_a.z * a_b.z + a_a.w * a_b.w;
		}

		/// <summary>
		/// Unity returns 0 when the dot is within a tiny epsilon of 1. This stub has no such
		/// cutoff, so two rotations that differ only by float error give a small nonzero angle.
		/// RotateTowards then takes its slerp path instead of returning a_to straight away.
		/// </summary>
		public static float Angle(Quaternion a_a, Quaternion a_b)
		{
			return (float)System.Math.Acos(Mathf.Min(Mathf.Abs(Dot(a_a, a_b)), 1f)) * 2f * Mathf.Rad2Deg;
		}

		public static Quaternion Inverse(Quaternion a_rotation)
		{
			float n = Dot(a_rotation, a_rotation);
			return new Quaternion(-a_rotation.x / n, -a_rotation.y / n, -a_rotation.z / n, a_rotation.w / n);
		}

		public static Quaternion Slerp(Quaternion a_from, Quaternion a_to, float a_t)
		{
			return SlerpUnclamped(a_from, a_to, Mathf.Clamp01(a_t));
		}

		/// <summary>
		/// Private in this stub, unlike Unity, where SlerpUnclamped is public and can be called
		/// with t outside 0..1.
		/// </summary>
		private static Quaternion SlerpUnclamped(Quaternion a_from, Quaternion a_to, float a_t)
		{
			float cos = Dot(a_from, a_to);
			if (cos < 0f)
			{
				cos = -cos;
				a_to = new Quaternion(-a_to.x, -a_to.y, -a_to.z, -a_to.w);
			}
			float k0 = 1f - a_t;
			float k1 = a_t;
			if (cos < 0.9995f)
			{
				float angle = (float)System.Math.Acos(cos);
				float sin = Mathf.Sin(angle);
				k0 = Mathf.Sin(k0 * angle) / sin;
				k1 = Mathf.Sin(k1 * angle) / sin;
			}
			Quaternion q = new Quaternion(a_from.x * k0 + a_to.x * k1, a_from.y * k0 + a_to.y * k1, a_from.z * k0 + a_to.z * k1, a_from.w * k0 + a_to.w * k1);
			float n = Mathf.Sqrt(Dot(q, q));
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		public static Quaternion RotateTowards(Quaternion a_from, Quaternion a_to, float a_maxDegreesDelta)
		{
			float angle = Angle(a_from, a_to);
			if (angle == 0f)
			{
				return a_to;
			}
			return SlerpUnclamped(a_from, a_to, Mathf.Min(1f, a_maxDegreesDelta / angle));
		}

		public static Quaternion operator *(Quaternion a_lhs, Quaternion a_rhs)
		{
			return new Quaternion(
				a_lhs.w * a_rhs.x + a_lhs.x * a_rhs.w + a_lhs.y * a_rhs.z - a_lhs.z * a_rhs.y,
				a_lhs.w * a_rhs.y + a_lhs.y * a_rhs.w + a_lhs.z * a_rhs.x - a_lhs.x * a_rhs.z,
				a_lhs.w * a_rhs.z + a_lhs.z * a_rhs.w + a_lhs.x * a_rhs.y - a_lhs.y * a_rhs.x,
				a_lhs.w * a_rhs.w - a_lhs.x * a_rhs.x - a_lhs.y * a_rhs.y - a_lhs.z * a_rhs.z);
		}

		public static Vector3 operator *(Quaternion a_rotation, Vector3 a_point)
		{
			Vector3 q = new Vector3(a_rotation.x, a_rotation.y, a_rotation.z);
			Vector3 t = 2f * Vector3.Cross(q, a_point);
			return a_point + a_rotation.w * t + Vector3.Cross(q, t);
		}
	}
}
