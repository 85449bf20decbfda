// Stand-in for the Unity engine (UnityEngine.dll): RenderTexture.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public RenderTexture(int a_width, int a_height, int a_depth)
		{
		}
	}
}
