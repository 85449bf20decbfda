// Stand-in for the Unity engine (UnityEngine.dll): Material, keeps its colour and float properties.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// With no shader, HasProperty knows only "_Color" and names passed to SetFloat, whereas Unity
	/// asks the shader.
	/// </summary>
	public class Material : Object
	{
		[SerializeField] private Color m_color = Color.white;
		private Dictionary<string, float> m_floats = new Dictionary<string, float>();

		internal Material()
		{
		}

		public Material(Material a_source)
		{
			name = a_source.name + " (Instance)";
			m_color = a_source.m_color;
			m_floats = new Dictionary<string, float>(a_source.m_floats);
		}

		public Color color { get { return m_color; } set { m_color = value; } }

		public void SetFloat(string a_name, float a_value)
		{
			m_floats[a_name] = a_value;
		}

		public bool HasProperty(string a_name)
		{
			return a_name == "_Color" || m_floats.ContainsKey(a_name);
		}
	}
}
