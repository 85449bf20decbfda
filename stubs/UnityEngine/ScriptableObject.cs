// Stand-in for the Unity engine (UnityEngine.dll): a data asset that is not attached to a GameObject.
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}
}
