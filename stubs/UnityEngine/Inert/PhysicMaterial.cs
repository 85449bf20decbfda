// Stand-in for the Unity engine (UnityEngine.dll): PhysicMaterial.
namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
	}
}
