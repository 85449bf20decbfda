// Stand-in for the Unity engine (UnityEngine.dll): AnimationState, keeps its values; its clip lasts no time.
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
		private float m_normalizedTime;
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
		public float length { get { return 0f; } }
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public float weight { get { return m_weight; } set { m_weight = value; } }
		public float time { get { return m_time; } set { m_time = value; } }
		public float normalizedTime { get { return m_normalizedTime; } set { m_normalizedTime = value; } }
		public float speed { get { return m_speed; } set { m_speed = value; } }
		public int layer { get { return m_layer; } set { m_layer = value; } }
		public WrapMode wrapMode { get { return m_wrapMode; } set { m_wrapMode = value; } }
		public AnimationBlendMode blendMode { get { return m_blendMode; } set { m_blendMode = value; } }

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
