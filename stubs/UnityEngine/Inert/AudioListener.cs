// Stand-in for the Unity engine (UnityEngine.dll): AudioListener, hears nothing; keeps the global volume.
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		private static float s_volume = 1f;

		public static float volume { get { return s_volume; } set { s_volume = value; } }
	}
}
