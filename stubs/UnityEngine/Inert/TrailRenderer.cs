// Stand-in for the Unity engine (UnityEngine.dll): TrailRenderer.
namespace UnityEngine
{
	public class TrailRenderer : Renderer
	{
	}
}
