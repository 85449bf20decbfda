// Stand-in for the Unity engine (UnityEngine.dll): Material, keeps its colour.
namespace UnityEngine
{
	public class Material : Object
	{
		private Color m_color = Color.white;

		internal Material()
		{
		}

		public Material(Material a_source)
		{
			name = a_source.name + " (Instance)";
			m_color = a_source.m_color;
		}

		public Color color { get { return m_color; } set { m_color = value; } }
	}
}
