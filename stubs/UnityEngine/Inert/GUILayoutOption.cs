// Stand-in for the Unity engine (UnityEngine.dll): GUILayoutOption.
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal GUILayoutOption()
		{
		}
	}
}
