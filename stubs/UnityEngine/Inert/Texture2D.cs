// Stand-in for the Unity engine (UnityEngine.dll): Texture2D, no pixels.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		public Texture2D(int a_width, int a_height, TextureFormat a_format, bool a_mipmap)
		{
		}

		public void ReadPixels(Rect a_source, int a_destX, int a_destY)
		{
		}

		public byte[] EncodeToPNG()
		{
			return new byte[0];
		}
	}
}
