// Stand-in for the Unity engine (UnityEngine.dll): AnimationClip, a named clip with no keys, of the length and with
// the events the host gives it (Host.SetClipLength, Host.AddClipEvent); none by default.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		internal float m_length;
		internal readonly List<AnimationEvent> m_events = new List<AnimationEvent>();
	}
}
