// Stand-in for the Unity engine (UnityEngine.dll): SoftJointLimit, copied whole by the callers.
namespace UnityEngine
{
	public struct SoftJointLimit
	{
	}
}
