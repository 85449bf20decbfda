// Stand-in for the Unity engine (UnityEngine.dll): AnimationState, keeps its values; its time runs while it is enabled
// (Animation.Advance), over its clip's length.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public class AnimationState
	{
		[SerializeField] private AnimationClip m_clip;
		private bool m_enabled;
		private float m_weight;
		private float m_time;
		private float m_speed = 1f;
		private int m_layer;
		private WrapMode m_wrapMode = WrapMode.Default;
		private AnimationBlendMode m_blendMode = AnimationBlendMode.Blend;
		private List<Transform> m_mixingTransforms = new List<Transform>();

		private AnimationState()
		{
		}

		internal AnimationState(AnimationClip a_clip)
		{
			m_clip = a_clip;
		}

		public AnimationClip clip { get { return m_clip; } }
		public string name { get { return m_clip.name; } }
		public float length { get { return m_clip.m_length; } }
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public float weight { get { return m_weight; } set { m_weight = value; } }
		public float time { get { return m_time; } set { m_time = value; } }
		public float normalizedTime { get { return length > 0f ? m_time / length : 0f; } set { m_time = value * length; } }
		public float speed { get { return m_speed; } set { m_speed = value; } }
		public int layer { get { return m_layer; } set { m_layer = value; } }
		public WrapMode wrapMode { get { return m_wrapMode; } set { m_wrapMode = value; } }
		public AnimationBlendMode blendMode { get { return m_blendMode; } set { m_blendMode = value; } }

		internal void Stop()
		{
			m_enabled = false;
			m_time = 0f;
		}

		/// <summary>
		/// Runs the time on by a_deltaTime at the state's speed and sends a_target the events of the clip that it
		/// passes; a state that plays once stops at the clip's end, a looping one starts over.
		/// </summary>
		internal void Advance(float a_deltaTime, WrapMode a_defaultWrapMode, GameObject a_target)
		{
			WrapMode wrapMode = m_wrapMode != WrapMode.Default ? m_wrapMode : a_defaultWrapMode;
			float time = m_time + a_deltaTime * m_speed;
			SendEvents(m_time, time, a_target);
			if ((wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong) && length > 0f && time >= length)
			{
				time %= length;
				SendEvents(0f, time, a_target);
			}
			else if ((wrapMode == WrapMode.Once || wrapMode == WrapMode.Default) && time >= length)
			{
				Stop();
				return;
			}
			m_time = time;
		}

		private void SendEvents(float a_from, float a_to, GameObject a_target)
		{
			foreach (AnimationEvent clipEvent in m_clip.m_events.ToArray())
			{
				if (clipEvent.m_time >= Mathf.Min(a_from, a_to) && clipEvent.m_time < Mathf.Max(a_from, a_to))
				{
					AnimationEvent sent = new AnimationEvent { stringParameter = clipEvent.stringParameter, animationState = this };
					a_target.SendMessage(clipEvent.m_functionName, sent, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		public void AddMixingTransform(Transform a_mix, bool a_recursive = true)
		{
			m_mixingTransforms.Add(a_mix);
		}

		public void RemoveMixingTransform(Transform a_mix)
		{
			m_mixingTransforms.Remove(a_mix);
		}
	}
}
