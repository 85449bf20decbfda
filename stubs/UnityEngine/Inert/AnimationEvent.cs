// Stand-in for the Unity engine (UnityEngine.dll): AnimationEvent, keeps its parameters.
namespace UnityEngine
{
	public class AnimationEvent
	{
		private string m_stringParameter = string.Empty;
		private AnimationState m_animationState;

		public string stringParameter { get { return m_stringParameter; } set { m_stringParameter = value; } }
		public AnimationState animationState { get { return m_animationState; } }
	}
}
