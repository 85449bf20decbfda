// Stand-in for the Unity engine (UnityEngine.dll): Vector4.
namespace UnityEngine
{
	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float a_x, float a_y, float a_z, float a_w)
		{
			x = a_x;
			y = a_y;
			z = a_z;
			w = a_w;
		}

		public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z + w * w); } }

		/// <summary>
		/// Only this direction converts implicitly here. Unity also converts Vector3 and Vector2 to
		/// Vector4 implicitly.
		/// </summary>
		public static implicit operator Vector3(Vector4 a_v)
		{
			return new Vector3(a_v.x, a_v.y, a_v.z);
		}
	}
}
