// Stand-in for the Unity engine (UnityEngine.dll): JointDrive, copied whole by the callers.
namespace UnityEngine
{
	public struct JointDrive
	{
	}
}
