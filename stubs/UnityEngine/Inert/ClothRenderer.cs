// Stand-in for the Unity engine (UnityEngine.dll): ClothRenderer.
namespace UnityEngine
{
	public class ClothRenderer : Renderer
	{
	}
}
