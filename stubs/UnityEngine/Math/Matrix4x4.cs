// Stand-in for the Unity engine (UnityEngine.dll): Matrix4x4 (column vectors, m<row><column>).
namespace UnityEngine
{
	/// <summary>
	/// Stores entries column-major like Unity, but the row-column and flat indexers are private
	/// here while Unity's are public.
	/// </summary>
	public struct Matrix4x4
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		private float this[int a_row, int a_column]
		{
			get
			{
				return this[a_row + a_column * 4];
			}
			set
			{
				this[a_row + a_column * 4] = value;
			}
		}

		/// <summary>
		/// Any index outside 0 to 15 falls to m33 instead of throwing as Unity does, so GetColumn
		/// with a column past 3 returns m33 four times rather than failing.
		/// </summary>
		private float this[int a_index]
		{
			get
			{
				switch (a_index)
				{
					case 0: return m00;
					case 1: return m10;
					case 2: return m20;
					case 3: return m30;
					case 4: return m01;
					case 5: return m11;
					case 6: return m21;
					case 7: return m31;
					case 8: return m02;
					case 9: return m12;
					case 10: return m22;
					case 11: return m32;
					case 12: return m03;
					case 13: return m13;
					case 14: return m23;
					default: return m33;
				}
			}
			set
			{
				switch (a_index)
				{
					case 0: m00 = value; break;
					case 1: m10 = value; break;
					case 2: m20 = value; break;
					case 3: m30 = value; break;
					case 4: m01 = value; break;
					case 5: m11 = value; break;
					case 6: m21 = value; break;
					case 7: m31 = value; break;
					case 8: m02 = value; break;
					case 9: m12 = value; break;
					case 10: m22 = value; break;
					case 11: m32 = value; break;
					case 12: m03 = value; break;
					case 13: m13 = value; break;
					case 14: m23 = value; break;
					default: m33 = value; break;
				}
			}
		}

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = m.m11 = m.m22 = m.m33 = 1f;
				return m;
			}
		}

		public Vector4 GetColumn(int a_index)
		{
			return new Vector4(this[0, a_index], this[1, a_index], this[2, a_index], this[3, a_index]);
		}

		public Vector3 MultiplyVector(Vector3 a_v)
		{
			return new Vector3(m00 * a_v.x + m01 * a_v.y + m02 * a_v.z, m10 * a_v.x + m11 * a_v.y + m12 * a_v.z, m20 * a_v.x + m21 * a_v.y + m22 * a_v.z);
		}

		public static Matrix4x4 Scale(Vector3 a_v)
		{
			Matrix4x4 m = new Matrix4x4();
			m.m00 = a_v.x;
			m.m11 = a_v.y;
			m.m22 = a_v.z;
			m.m33 = 1f;
			return m;
		}

		public static Matrix4x4 TRS(Vector3 a_position, Quaternion a_rotation, Vector3 a_scale)
		{
			Vector3 x = a_rotation * new Vector3(a_scale.x, 0f, 0f);
			Vector3 y = a_rotation * new Vector3(0f, a_scale.y, 0f);
			Vector3 z = a_rotation * new Vector3(0f, 0f, a_scale.z);
			Matrix4x4 m = new Matrix4x4();
			m.m00 = x.x; m.m10 = x.y; m.m20 = x.z;
			m.m01 = y.x; m.m11 = y.y; m.m21 = y.z;
			m.m02 = z.x; m.m12 = z.y; m.m22 = z.z;
			m.m03 = a_position.x; m.m13 = a_position.y; m.m23 = a_position.z;
			m.m33 = 1f;
			return m;
		}

		public Matrix4x4 inverse
		{
			get
			{
				float[] a = new float[16];
				float[] inv = new float[16];
				for (int i = 0; i < 16; i++)
				{
					a[i] = this[i];
					inv[i] = i % 5 == 0 ? 1f : 0f;
				}
				for (int c = 0; c < 4; c++)
				{
					int pivot = c;
					for (int r = c + 1; r < 4; r++)
					{
						if (Mathf.Abs(a[r + c * 4]) > Mathf.Abs(a[pivot + c * 4]))
						{
							pivot = r;
						}
					}
					if (a[pivot + c * 4] == 0f)
					{
						return new Matrix4x4();
					}
					for (int k = 0; k < 4; k++)
					{
						float t = a[c + k * 4]; a[c + k * 4] = a[pivot + k * 4]; a[pivot + k * 4] = t;
						t = inv[c + k * 4]; inv[c + k * 4] = inv[pivot + k * 4]; inv[pivot + k * 4] = t;
					}
					float d = a[c + c * 4];
					for (int k = 0; k < 4; k++)
					{
						a[c + k * 4] /= d;
						inv[c + k * 4] /= d;
					}
					for (int r = 0; r < 4; r++)
					{
						float f = a[r + c * 4];
						if (r != c && f != 0f)
						{
							for (int k = 0; k < 4; k++)
							{
								a[r + k * 4] -= f * a[c + k * 4];
								inv[r + k * 4] -= f * inv[c + k * 4];
							}
						}
					}
				}
				Matrix4x4 m = new Matrix4x4();
				for (int i = 0; i < 16; i++)
				{
					m[i] = inv[i];
				}
				return m;
			}
		}

		public static Matrix4x4 operator *(Matrix4x4 a_lhs, Matrix4x4 a_rhs)
		{
			Matrix4x4 m = new Matrix4x4();
			for (int r = 0; r < 4; r++)
			{
				for (int c = 0; c < 4; c++)
				{
					m[r, c] = a_lhs[r, 0] * a_rhs[0, c] + a_lhs[r, 1] * a_rhs[1, c] + a_lhs[r, 2] * a_rhs[2, c] + a_lhs[r, 3] * a_rhs[3, c];
				}
			}
			return m;
		}
	}
}
