// Stand-in for the Unity engine (UnityEngine.dll): FixedJoint.
namespace UnityEngine
{
	public class FixedJoint : Joint
	{
	}
}
