// Stand-in for the Unity engine (UnityEngine.dll): Texture.
namespace UnityEngine
{
	public class Texture : Object
	{
	}
}
