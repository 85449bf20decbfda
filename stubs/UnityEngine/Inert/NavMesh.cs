// Stand-in for the Unity engine (UnityEngine.dll): NavMesh, an empty navmesh where no query finds anything.
namespace UnityEngine
{
	/// <summary>
	/// Queries always fail and the triangulation is empty, as if no navmesh were baked.
	/// </summary>
	public static class NavMesh
	{
		public const int AllAreas = -1;

		public static bool SamplePosition(Vector3 a_sourcePosition, out NavMeshHit a_hit, float a_maxDistance, int a_areaMask)
		{
			a_hit = new NavMeshHit();
			return false;
		}

		public static bool Raycast(Vector3 a_sourcePosition, Vector3 a_targetPosition, out NavMeshHit a_hit, int a_areaMask)
		{
			a_hit = new NavMeshHit();
			return false;
		}

		public static bool CalculatePath(Vector3 a_sourcePosition, Vector3 a_targetPosition, int a_areaMask, NavMeshPath a_path)
		{
			a_path.ClearCorners();
			return false;
		}

		public static NavMeshTriangulation CalculateTriangulation()
		{
			return new NavMeshTriangulation(new Vector3[0], new int[0]);
		}

		public static int GetNavMeshLayerFromName(string a_layerName)
		{
			return -1;
		}
	}
}
