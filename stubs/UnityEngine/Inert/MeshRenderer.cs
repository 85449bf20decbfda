// Stand-in for the Unity engine (UnityEngine.dll): MeshRenderer.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
