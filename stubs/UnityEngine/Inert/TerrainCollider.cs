// Stand-in for the Unity engine (UnityEngine.dll): TerrainCollider.
namespace UnityEngine
{
	public class TerrainCollider : Collider
	{
	}
}
