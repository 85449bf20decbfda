// Stand-in for the Unity engine (UnityEngine.dll): Cloth.
namespace UnityEngine
{
	public class Cloth : Component
	{
		[SerializeField] private bool m_enabled = true;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
	}
}
