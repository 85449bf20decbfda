// Stand-in for the Unity engine (UnityEngine.dll): AnimationEvent, keeps its parameters; the playing state that
// sends it sets its animationState.
namespace UnityEngine
{
	public class AnimationEvent
	{
		private string m_stringParameter = string.Empty;
		private AnimationState m_animationState;
		internal float m_time;
		internal string m_functionName;

		public string stringParameter { get { return m_stringParameter; } set { m_stringParameter = value; } }
		public AnimationState animationState { get { return m_animationState; } internal set { m_animationState = value; } }
	}
}
