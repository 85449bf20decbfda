// Stand-in for the Unity engine (UnityEngine.dll): Collision.
namespace UnityEngine
{
	public class Collision
	{
	}
}
