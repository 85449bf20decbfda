// Stand-in for the Unity engine (UnityEngine.dll): AnimationClip, a named clip with no keys.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
	}
}
