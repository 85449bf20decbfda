// Stand-in for the Unity engine (UnityEngine.dll): Animation, which plays its enabled states over their clips'
// lengths once a frame (Advance, from the host's frame loop) and sends the events their clips pass to the
// behaviours of its object; drawing nothing.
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
		public bool isPlaying { get { return m_states.Exists(a_state => a_state.enabled); } }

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

		/// <summary>
		/// Plays the state from its start, or on from where it is if it plays already, and stops the others
		/// of its layer.
		/// </summary>
		public bool Play(string a_name)
		{
			AnimationState state = this[a_name];
			foreach (AnimationState other in m_states)
			{
				if (other != state && other.layer == state.layer)
				{
					other.Stop();
				}
			}
			if (!state.enabled)
			{
				state.time = 0f;
			}
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		public bool Play(string a_name, PlayMode a_mode)
		{
			Stop();
			return Play(a_name);
		}

		public void Stop()
		{
			foreach (AnimationState state in m_states)
			{
				state.Stop();
			}
		}

		public void Sample()
		{
		}

		public IEnumerator GetEnumerator()
		{
			return m_states.GetEnumerator();
		}

		/// <summary>
		/// One frame of every animation that plays in the scene: its enabled states run on by a_deltaTime.
		/// </summary>
		internal static void Advance(float a_deltaTime)
		{
			foreach (Animation animation in FindObjectsOfType<Animation>())
			{
				if (animation.enabled && animation.gameObject.activeInHierarchy)
				{
					foreach (AnimationState state in animation.m_states.ToArray())
					{
						if (state.enabled)
						{
							state.Advance(a_deltaTime, animation.m_wrapMode, animation.gameObject);
						}
					}
				}
			}
		}
	}
}
