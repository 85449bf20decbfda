// Stand-in for the Unity engine (UnityEngine.dll): ParticleSystem, which never has particles.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		[SerializeField] private bool m_enableEmission = true;

		public bool enableEmission { get { return m_enableEmission; } set { m_enableEmission = value; } }
		public bool isStopped { get { return true; } }
		public int particleCount { get { return 0; } }

		public void Play()
		{
		}

		public void Stop()
		{
		}

		public void Clear()
		{
		}
	}
}
