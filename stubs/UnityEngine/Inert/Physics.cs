// Stand-in for the Unity engine (UnityEngine.dll): Physics, an empty world where no query finds anything.
namespace UnityEngine
{
	/// <summary>
	/// Gravity is only stored; every cast and overlap finds nothing and IgnoreCollision does
	/// nothing, unlike Unity, which queries the scene's colliders.
	/// </summary>
	public static class Physics
	{
		private static Vector3 s_gravity = new Vector3(0f, -9.81f, 0f);

		public static Vector3 gravity { get { return s_gravity; } set { s_gravity = value; } }

		public static bool Raycast(Vector3 a_origin, Vector3 a_direction, out RaycastHit a_hit, float a_distance, int a_layerMask)
		{
			a_hit = new RaycastHit();
			return false;
		}

		public static RaycastHit[] RaycastAll(Vector3 a_origin, Vector3 a_direction, float a_distance, int a_layerMask)
		{
			return new RaycastHit[0];
		}

		public static bool Linecast(Vector3 a_start, Vector3 a_end, out RaycastHit a_hit, int a_layerMask)
		{
			a_hit = new RaycastHit();
			return false;
		}

		public static bool SphereCast(Vector3 a_origin, float a_radius, Vector3 a_direction, out RaycastHit a_hit, float a_distance, int a_layerMask)
		{
			a_hit = new RaycastHit();
			return false;
		}

		public static RaycastHit[] SphereCastAll(Vector3 a_origin, float a_radius, Vector3 a_direction, float a_distance, int a_layerMask)
		{
			return new RaycastHit[0];
		}

		public static RaycastHit[] CapsuleCastAll(Vector3 a_point1, Vector3 a_point2, float a_radius, Vector3 a_direction, float a_distance, int a_layerMask)
		{
			return new RaycastHit[0];
		}

		public static Collider[] OverlapSphere(Vector3 a_position, float a_radius, int a_layerMask)
		{
			return new Collider[0];
		}

		public static void IgnoreCollision(Collider a_collider1, Collider a_collider2, bool a_ignore)
		{
		}
	}
}
