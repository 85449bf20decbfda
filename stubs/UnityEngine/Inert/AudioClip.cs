// Stand-in for the Unity engine (UnityEngine.dll): AudioClip, a clip that lasts no time.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get { return 0f; } }
	}
}
