// Stand-in for the Unity engine (UnityEngine.dll): AudioSource, plays nothing: its clips last no time.
using System;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip m_clip;
		[SerializeField] private float m_volume = 1f;
		[SerializeField] private float m_pitch = 1f;
		private float m_time;

		public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
		public float volume { get { return m_volume; } set { m_volume = value; } }
		public float pitch { get { return m_pitch; } set { m_pitch = value; } }
		public float time { get { return m_time; } set { m_time = value; } }
		/// <summary>
		/// Always false, even right after Play, unlike Unity while a clip plays.
		/// </summary>
		public bool isPlaying { get { return false; } }

		public void Play()
		{
			m_time = 0f;
		}

		public void Pause()
		{
		}

		public void Stop()
		{
			m_time = 0f;
		}

		public void GetOutputData(float[] a_samples, int a_channel)
		{
			Array.Clear(a_samples, 0, a_samples.Length);
		}
	}
}
