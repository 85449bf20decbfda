// Stand-in for the Unity engine (UnityEngine.dll): Light, keeps its values and lights nothing.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		[SerializeField] private float m_intensity = 1f;
		[SerializeField] private float m_shadowStrength = 1f;
		[SerializeField] private Color m_color = Color.white;

		public float intensity { get { return m_intensity; } set { m_intensity = value; } }
		public float shadowStrength { get { return m_shadowStrength; } set { m_shadowStrength = value; } }
		public Color color { get { return m_color; } set { m_color = value; } }
	}
}
