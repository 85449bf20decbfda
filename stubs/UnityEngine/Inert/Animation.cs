// Stand-in for the Unity engine (UnityEngine.dll): Animation, whose playing ends at once.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		[SerializeField] private List<AnimationState> m_states = new List<AnimationState>();
		[SerializeField] private AnimationClip m_clip;
		[SerializeField] private WrapMode m_wrapMode = WrapMode.Default;
		[SerializeField] private bool m_playAutomatically = true;
		[SerializeField] private bool m_animatePhysics;

		public AnimationClip clip { get { return m_clip; } set { m_clip = value; } }
		public WrapMode wrapMode { get { return m_wrapMode; } set { m_wrapMode = value; } }
		public bool playAutomatically { get { return m_playAutomatically; } set { m_playAutomatically = value; } }
		public bool animatePhysics { get { return m_animatePhysics; } set { m_animatePhysics = value; } }
		public bool isPlaying { get { return false; } }

		public AnimationState this[string a_name]
		{
			get
			{
				AnimationState state = m_states.Find(s => s.name == a_name);
				if (state == null)
				{
					AnimationClip clip = new AnimationClip();
					clip.name = a_name;
					state = new AnimationState(clip);
					m_states.Add(state);
				}
				return state;
			}
		}

		public AnimationClip GetClip(string a_name)
		{
			AnimationState state = m_states.Find(s => s.name == a_name);
			return state != null ? state.clip : null;
		}

		public bool Play(string a_name)
		{
			return true;
		}

		public bool Play(string a_name, PlayMode a_mode)
		{
			return true;
		}

		public void Stop()
		{
		}

		public void Sample()
		{
		}

		public IEnumerator GetEnumerator()
		{
			return m_states.GetEnumerator();
		}
	}
}
