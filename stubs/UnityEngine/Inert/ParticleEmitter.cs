// Stand-in for the Unity engine (UnityEngine.dll): ParticleEmitter (legacy particles), which never has particles.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		[SerializeField] private bool m_emit = true;

		public bool emit { get { return m_emit; } set { m_emit = value; } }
		public int particleCount { get { return 0; } }

		public void ClearParticles()
		{
		}
	}
}
